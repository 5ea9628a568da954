// Stand-in for the Sakasho SDK's request dispatch: holds each call's answer and delivers it to the caller's callbacks on a later frame.
using System.Collections.Generic;

internal static class SakashoCallQueue
{
    private class Answer
    {
        public string Group;
        public SakashoSystemCallback.OnSuccess OnSuccess;
        public SakashoSystemCallback.OnError OnError;
        public string Json;
        public SakashoError Error;
    }

    // Answers queued during the current frame wait in s_Incoming; the frame's end moves them to
    // s_Ready, and the next frame's Update delivers them. So no answer reaches its caller in the
    // frame that made the call.
    private static List<Answer> s_Incoming = new List<Answer>();
    private static List<Answer> s_Ready = new List<Answer>();
    private static List<Answer> s_Delivering = new List<Answer>();

    internal static SakashoAPICallContext Success(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError, string json, string group = null)
    {
        return Add(new Answer { Group = group, OnSuccess = onSuccess, OnError = onError, Json = json });
    }

    internal static SakashoAPICallContext Fail(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError, SakashoError error, string group = null)
    {
        return Add(new Answer { Group = group, OnSuccess = onSuccess, OnError = onError, Error = error });
    }

    private static SakashoAPICallContext Add(Answer answer)
    {
        s_Incoming.Add(answer);
        return new SakashoAPICallContext();
    }

    // Drops the answers of one group (a sign-in flow) that have not been delivered yet.
    internal static void Clear(string group)
    {
        s_Incoming.RemoveAll(a => a.Group == group);
        s_Ready.RemoveAll(a => a.Group == group);
        s_Delivering.RemoveAll(a => a.Group == group);
    }

    // Called at the end of each frame.
    internal static void EndFrame()
    {
        s_Ready.AddRange(s_Incoming);
        s_Incoming.Clear();
    }

    // Called once each frame, before the game's own updates where possible.
    internal static void Deliver()
    {
        s_Delivering.AddRange(s_Ready);
        s_Ready.Clear();
        while (s_Delivering.Count > 0)
        {
            Answer answer = s_Delivering[0];
            s_Delivering.RemoveAt(0);
            if (answer.Error != null)
            {
                answer.OnError(answer.Error);
            }
            else
            {
                answer.OnSuccess(answer.Json);
            }
        }
    }
}
