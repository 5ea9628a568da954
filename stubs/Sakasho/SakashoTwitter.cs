// Stand-in for SakashoTwitter (Sakasho SDK): Twitter linkage. No Twitter account can be signed in here, so the player is not linked.
using System.Text.Json.Nodes;

public class SakashoTwitter
{
    internal const string Group = "twitter";

    public static SakashoAPICallContext GetTwitterLinkageStatus(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["twitter_linkage"] = false }));
    }

    // The sign-in answers not signed in.
    public static SakashoAPICallContext LinkWithTwitter(bool option, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("NOT_SIGNED_IN", 401), Group);
    }

    // Nothing is linked, so there is nothing to undo.
    public static SakashoAPICallContext UnlinkTwitter(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, "{}", Group);
    }

    // No sign-in page was opened, so there is no sign-in to go on with.
    public static void CallLinkWithTwitterAfterOAuth()
    {
    }

    public static void CallCreatePlayerFromTwitterAfterOAuth()
    {
    }

    // Drops the Twitter answers not yet delivered.
    public static void ClearCallback()
    {
        SakashoCallQueue.Clear(Group);
    }
}
