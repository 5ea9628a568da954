// Stand-in for SakashoLine (Sakasho SDK): LINE linkage. No LINE account can be signed in here, so the player is not linked.
using System.Text.Json.Nodes;

public class SakashoLine
{
    internal const string Group = "line";

    public static SakashoAPICallContext GetLineLinkageStatus(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        JsonObject json = new JsonObject
        {
            ["line_linkage"] = false,
            ["line_linkage_version"] = 0,
        };
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(json));
    }

    // The sign-in answers not signed in.
    public static SakashoAPICallContext LinkWithLine(bool option, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("NOT_SIGNED_IN", 401), Group);
    }

    // Nothing is linked, so there is nothing to undo.
    public static SakashoAPICallContext UnlinkLine(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, "{}", Group);
    }

    // No sign-in page was opened, so there is no sign-in to go on with.
    public static void CallLinkWithLineAfterOAuth()
    {
    }

    public static void CallCreatePlayerFromLineAfterOAuth()
    {
    }

    // Drops the LINE answers not yet delivered.
    public static void ClearCallback()
    {
        SakashoCallQueue.Clear(Group);
    }
}
