// Stand-in for SakashoPushNotification (Sakasho SDK): push notification settings; a headless run has no device token.
public class SakashoPushNotification
{
    public static void CreateNotificationChannel(string channelId, string channelName, int importance)
    {
    }

    // There is no device to register, so the device token is never ready.
    public static SakashoAPICallContext AcceptPushNotifications(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("DEVICE_TOKEN_NOT_READY", 0));
    }

    public static SakashoAPICallContext BlockPushNotifications(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, "{}");
    }
}
