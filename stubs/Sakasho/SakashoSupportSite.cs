// Stand-in for SakashoSupportSite (Sakasho SDK): the support site's page URLs; there is no site here, so each URL is empty.
using System.Text.Json.Nodes;

public class SakashoSupportSite
{
    public static SakashoAPICallContext GetCommonTemplateURL(string keyName, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return EmptyUrl(onSuccess, onError);
    }

    public static SakashoAPICallContext GetOriginalTemplateURL(string keyName, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return EmptyUrl(onSuccess, onError);
    }

    public static SakashoAPICallContext GetInformationTopURL(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return EmptyUrl(onSuccess, onError);
    }

    public static SakashoAPICallContext GetInquiryURL(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return EmptyUrl(onSuccess, onError);
    }

    public static SakashoAPICallContext GetOpinionURL(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return EmptyUrl(onSuccess, onError);
    }

    private static SakashoAPICallContext EmptyUrl(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["url_with_token"] = "" }));
    }
}
