// Stand-in for UnityEngine.Social (Unity's platform social API): no platform account here, so the local user never signs in.
using System;
using Stubs;

namespace UnityEngine
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            // answered on a later frame, as the platform does: not signed in
            public void Authenticate(Action<bool> callback) => LibraryFrames.Later(() => callback(false));
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ShowAchievementsUI() { }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => LibraryFrames.Later(() => callback(false));
    }
}
