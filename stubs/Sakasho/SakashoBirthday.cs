// Stand-in for SakashoBirthday (Sakasho SDK): takes the birth year and month for the device's player (which must exist).
public class SakashoBirthday
{
    public static SakashoAPICallContext SetBirthday(int year, int month, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.DevicePlayer;
        if (player == null)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound());
        }
        return SakashoCallQueue.Success(onSuccess, onError, "{}");
    }
}
