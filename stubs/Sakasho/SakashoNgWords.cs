// Stand-in for SakashoNgWords (Sakasho SDK): NG-word validation against the word list the data folder gives (Sakasho/NgWords.json).
using System.Collections.Generic;
using System.Text.Json.Nodes;

public class SakashoNgWords
{
    // Passes when no text holds a listed word; otherwise answers PLAYER_INCLUDED_NG_WORDS with the failing keys in the detail.
    public static SakashoAPICallContext Validate(Dictionary<string, string> checkList, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        JsonArray keys = new JsonArray();
        foreach (KeyValuePair<string, string> pair in checkList)
        {
            if (SakashoServer.HoldsNgWord(pair.Value))
            {
                keys.Add(pair.Key);
            }
        }
        if (keys.Count > 0)
        {
            string detail = SakashoServer.Json(new JsonObject { ["keys"] = keys });
            return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("PLAYER_INCLUDED_NG_WORDS", 400, detail));
        }
        return SakashoCallQueue.Success(onSuccess, onError, "{}");
    }
}
