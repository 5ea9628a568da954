// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest reads local files; http(s) ends in a network error.
namespace UnityEngine.Networking
{
    public class UnityWebRequest : System.IDisposable { public void Dispose() { } }
    public class DownloadHandler : System.IDisposable { public void Dispose() { } }
    public class DownloadHandlerScript : DownloadHandler { }
}
