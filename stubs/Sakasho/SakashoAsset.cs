// Stand-in for SakashoAsset (Sakasho SDK): the asset server's base URL; there is no asset server here, so it is empty.
using System.Text.Json.Nodes;

public class SakashoAsset
{
    public static SakashoAPICallContext GetBaseUrl(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["base_url"] = "" }));
    }
}
