// Stand-in for the Sakasho platform's server side: the players it knows, the one this device is logged in as, and the answers' JSON.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

internal static class SakashoServer
{
    internal class Player
    {
        public int Id;
        public Dictionary<string, JsonNode> Data = new Dictionary<string, JsonNode>();
        public string CdrfToken;
        public string Passphrase;
    }

    private static readonly Dictionary<int, Player> s_Players = new Dictionary<int, Player>();
    private static int s_NextPlayerId = 100001;
    private static int s_IssueCount = 0;

    // The player this device is logged in as; null until one is created or taken over.
    internal static Player DevicePlayer;

    internal static bool Initialized;

    // The words NG-word checks look for (case is ignored), as the platform serves them: the JSON list in the data folder's
    // Sakasho/NgWords.json; none when there is no such file.
    private static string[] NgWords()
    {
        string path = System.IO.Path.Combine(UnityEngine.StandIn.Engine.DataPath, "Sakasho", "NgWords.json");
        return System.IO.File.Exists(path) ? JsonSerializer.Deserialize<string[]>(System.IO.File.ReadAllText(path)) : new string[0];
    }

    private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    internal static Player CreatePlayer()
    {
        Player player = new Player { Id = s_NextPlayerId++ };
        s_Players.Add(player.Id, player);
        DevicePlayer = player;
        return player;
    }

    internal static Player FindPlayer(int playerId)
    {
        Player player;
        s_Players.TryGetValue(playerId, out player);
        return player;
    }

    // A fresh token or passphrase, made from a counter so that runs repeat exactly.
    internal static string Issue(string prefix, int playerId)
    {
        s_IssueCount++;
        return prefix + playerId + "x" + s_IssueCount.ToString("D4");
    }

    internal static bool HoldsNgWord(string text)
    {
        if (text == null)
        {
            return false;
        }
        foreach (string word in NgWords())
        {
            if (text.IndexOf(word, System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    internal static bool HoldsNgWord(JsonNode node)
    {
        if (node is JsonObject obj)
        {
            foreach (KeyValuePair<string, JsonNode> pair in obj)
            {
                if (HoldsNgWord(pair.Value))
                {
                    return true;
                }
            }
            return false;
        }
        if (node is JsonArray array)
        {
            foreach (JsonNode item in array)
            {
                if (HoldsNgWord(item))
                {
                    return true;
                }
            }
            return false;
        }
        return node is JsonValue value && value.TryGetValue(out string text) && HoldsNgWord(text);
    }

    // The player's saved data under the given keys, each an object ({} where nothing was saved).
    internal static JsonObject DataOf(Player player, string[] keys)
    {
        JsonObject data = new JsonObject();
        foreach (string key in keys)
        {
            JsonNode node;
            data[key] = player.Data.TryGetValue(key, out node) ? node.DeepClone() : new JsonObject();
        }
        return data;
    }

    internal static string Json(JsonNode node)
    {
        return node.ToJsonString(s_JsonOptions);
    }

    internal static SakashoError PlayerNotFound()
    {
        return new SakashoError("PLAYER_NOT_FOUND", 404);
    }
}
