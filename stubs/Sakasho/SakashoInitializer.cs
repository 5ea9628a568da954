// Stand-in for SakashoInitializer (Sakasho SDK): starts the SDK for a game id and key; nothing is sent anywhere.
public class SakashoInitializer
{
    public static bool Initialize(int environment, string gameId, string commonKey)
    {
        SakashoServer.Initialized = true;
        return true;
    }

    public static bool IsInitialized()
    {
        return SakashoServer.Initialized;
    }
}
