// Stand-in for SakashoError (Sakasho SDK): the error a Sakasho call answers with (code, HTTP status, detail JSON).
public class SakashoError
{
    public string ErrorCode { get; private set; }

    public int ResponseCode { get; private set; }

    public string ErrorDetailJSON { get; private set; }

    internal SakashoError(string errorCode, int responseCode, string errorDetailJSON = "{}")
    {
        ErrorCode = errorCode;
        ResponseCode = responseCode;
        ErrorDetailJSON = errorDetailJSON;
    }
}
