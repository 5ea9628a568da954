// Stand-in for SakashoHadoopLogData (Sakasho SDK): one play log entry, an event id and its JSON.
public class SakashoHadoopLogData
{
    public string EventId;

    public string JsonData;
}
