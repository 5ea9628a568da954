// Stand-in for SakashoGameServerLinkage (Sakasho SDK): the token that tells the game's own server which Sakasho player calls.
using System.Text.Json.Nodes;

public class SakashoGameServerLinkage
{
    public static SakashoAPICallContext GetLinkagePlayerToken(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.DevicePlayer;
        if (player == null)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound());
        }
        string token = SakashoServer.Issue("linkage", player.Id);
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["sakasho_player_game_linkage_token"] = token }));
    }
}
