// Stand-in for SakashoSystemCallback (Sakasho SDK): the success and error callbacks every Sakasho call takes.
public class SakashoSystemCallback
{
    public delegate void OnSuccess(string json);

    public delegate void OnError(SakashoError error);
}
