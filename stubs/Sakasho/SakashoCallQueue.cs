// Stand-in for the Sakasho SDK's request dispatch: holds each call's answer and delivers it to the caller's callbacks on a later frame.
using System;
using System.Collections.Generic;
using Stubs;
using UnityEngine;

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

    // Answers not yet delivered, so that a group can be dropped.
    private static readonly List<Answer> s_Pending = new List<Answer>();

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
        s_Pending.Add(answer);
        LibraryFrames.Later(() => Deliver(answer));
        return new SakashoAPICallContext();
    }

    // Drops the answers of one group (a sign-in flow) that have not been delivered yet.
    internal static void Clear(string group)
    {
        s_Pending.RemoveAll(a => a.Group == group);
    }

    // An exception in the caller's callback is logged, as Unity logs one from a message it calls.
    private static void Deliver(Answer answer)
    {
        if (!s_Pending.Remove(answer))
        {
            return;
        }
        try
        {
            if (answer.Error != null)
            {
                answer.OnError(answer.Error);
            }
            else
            {
                answer.OnSuccess(answer.Json);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
