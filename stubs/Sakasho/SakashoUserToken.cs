// Stand-in for SakashoUserToken (Sakasho SDK): the device's player (status, creation, take-over); answers from the stand-in's own players.
using System.Text.Json.Nodes;

public class SakashoUserToken
{
    // is_created: 0 while this device has no player, 1 once it has one.
    public static SakashoAPICallContext GetPlayerStatus(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.DevicePlayer;
        JsonObject json = new JsonObject
        {
            ["is_created"] = player != null ? 1 : 0,
            ["player_id"] = player != null ? player.Id : 0,
        };
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(json));
    }

    // A device that already has a player gets 409.
    public static SakashoAPICallContext CreatePlayer(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        if (SakashoServer.DevicePlayer != null)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("PLAYER_ALREADY_CREATED", 409));
        }
        SakashoServer.Player player = SakashoServer.CreatePlayer();
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["player_id"] = player.Id }));
    }

    // Takes over the player the passphrase was issued for; a passphrase works once.
    public static SakashoAPICallContext CreatePlayerFromPassphraseWithPlayerId(int originalPlayerId, string passphrase, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.FindPlayer(originalPlayerId);
        if (player == null || player.Passphrase == null || player.Passphrase != passphrase)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound());
        }
        player.Passphrase = null;
        SakashoServer.DevicePlayer = player;
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["player_id"] = player.Id }));
    }

    // No Twitter account is signed in, so no player is found for one.
    public static SakashoAPICallContext CreatePlayerFromTwitter(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound(), SakashoTwitter.Group);
    }

    // No LINE account is signed in, so no player is found for one.
    public static SakashoAPICallContext CreatePlayerFromLine(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound(), SakashoLine.Group);
    }

    public static void ClearDeviceLoginData()
    {
        SakashoServer.DevicePlayer = null;
    }
}
