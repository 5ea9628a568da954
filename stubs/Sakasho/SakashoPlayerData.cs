// Stand-in for SakashoPlayerData (Sakasho SDK): keeps the data saved for a player under named keys and returns it.
using System.Text.Json.Nodes;

public class SakashoPlayerData
{
    // Answers the device player's data and a fresh cdrf_token, which the next SavePlayerData must pass.
    public static SakashoAPICallContext LoadPlayerData(string[] keys, bool option, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.DevicePlayer;
        if (player == null)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound());
        }
        player.CdrfToken = SakashoServer.Issue("cdrf", player.Id);
        JsonObject json = new JsonObject
        {
            ["player_id"] = player.Id,
            ["player_data"] = SakashoServer.DataOf(player, keys),
            ["cdrf_token"] = player.CdrfToken,
        };
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(json));
    }

    // Keeps jsonData[key] for each key. Text holding an NG word is refused, as is a token other than the one last loaded.
    public static SakashoAPICallContext SavePlayerData(string[] keys, string jsonData, bool option, long[] targetPlayerIds, string cdrfToken, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.DevicePlayer;
        if (player == null)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound());
        }
        if (player.CdrfToken == null || cdrfToken != player.CdrfToken)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("INVALID_CDRF_TOKEN", 400));
        }
        JsonObject given = JsonNode.Parse(jsonData).AsObject();
        if (SakashoServer.HoldsNgWord(given))
        {
            return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("PLAYER_INCLUDED_NG_WORDS", 400));
        }
        foreach (string key in keys)
        {
            JsonNode node;
            if (given.TryGetPropertyValue(key, out node) && node != null)
            {
                player.Data[key] = node.DeepClone();
            }
        }
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["player_id"] = player.Id }));
    }

    // Answers {"players":[{"player_id", "player_data"}]} for the ids the stand-in knows; unknown ids are left out.
    public static SakashoAPICallContext GetPlayerData(int[] playerIds, string[] keys, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        JsonArray players = new JsonArray();
        foreach (int playerId in playerIds)
        {
            SakashoServer.Player player = SakashoServer.FindPlayer(playerId);
            if (player != null)
            {
                players.Add(new JsonObject
                {
                    ["player_id"] = player.Id,
                    ["player_data"] = SakashoServer.DataOf(player, keys),
                });
            }
        }
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["players"] = players }));
    }
}
