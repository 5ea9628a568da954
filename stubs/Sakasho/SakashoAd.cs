// Stand-in for SakashoAd (Sakasho SDK): ad measurement of app launches; nothing is sent.
public class SakashoAd
{
    public static void SetLaunchURL(string url)
    {
    }

    public static void SendLaunchEventWithFOX(string option)
    {
    }
}
