// Stand-in for SakashoAPICallContext (Sakasho SDK): the handle a Sakasho call returns for the request it started.
public class SakashoAPICallContext
{
    internal SakashoAPICallContext()
    {
    }
}
