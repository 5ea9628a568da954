// Stand-in for SakashoInquiry (Sakasho SDK): support inquiries; none were sent, so no replies wait.
using System.Text.Json.Nodes;

public class SakashoInquiry
{
    public static SakashoAPICallContext GetInquiryResponsesNumber(string condition, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["num_replies"] = 0 }));
    }
}
