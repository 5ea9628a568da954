// Stand-in for SakashoHadoopLog (Sakasho SDK): sends play logs to the platform's log store; here they are taken and dropped.
public class SakashoHadoopLog
{
    public static SakashoAPICallContext SendLogToHadoop(SakashoHadoopLogData[] logs, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, "{}");
    }
}
