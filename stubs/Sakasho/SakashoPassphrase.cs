// Stand-in for SakashoPassphrase (Sakasho SDK): issues the take-over passphrase for the device's player.
using System.Text.Json.Nodes;

public class SakashoPassphrase
{
    // A new passphrase replaces the one issued before.
    public static SakashoAPICallContext GetPassphrase(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.DevicePlayer;
        if (player == null)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound());
        }
        player.Passphrase = SakashoServer.Issue("pass", player.Id);
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["passphrase"] = player.Passphrase }));
    }
}
