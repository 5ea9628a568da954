// Stand-in for SakashoBirthday (Sakasho SDK): keeps the birth year and month given for the device's player.
public class SakashoBirthday
{
    public static SakashoAPICallContext SetBirthday(int year, int month, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        SakashoServer.Player player = SakashoServer.DevicePlayer;
        if (player == null)
        {
            return SakashoCallQueue.Fail(onSuccess, onError, SakashoServer.PlayerNotFound());
        }
        player.BirthYear = year;
        player.BirthMonth = month;
        return SakashoCallQueue.Success(onSuccess, onError, "{}");
    }
}
