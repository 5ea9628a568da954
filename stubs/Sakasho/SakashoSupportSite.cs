// Stand-in for SakashoSupportSite (Sakasho SDK): the support site's page URLs; a common template's URL is built under a site name that reaches no host, the others are empty.
using System;
using System.Text.Json.Nodes;

public class SakashoSupportSite
{
    // The support site's base: the reserved .invalid name, which resolves nowhere.
    private const string SiteBase = "https://support.sakasho.invalid/";

    // The template's page for the device player, with a token issued to that player.
    public static SakashoAPICallContext GetCommonTemplateURL(string keyName, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.DevicePlayer;
        if (player == null)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound());
        }
        string url = SiteBase + "common/" + Uri.EscapeDataString(keyName) + "?token=" + SakashoServer.Issue("site", player.Id);
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["url_with_token"] = url }));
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
