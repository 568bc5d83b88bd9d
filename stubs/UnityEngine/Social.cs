// Stand-in for the engine's social-platform front (UnityEngine.Social and
// UnityEngine.SocialPlatforms.ILocalUser), served by the Play Games stand-in
// (stubs/GooglePlayGames). Authenticate answers on the next frame: true for the local player,
// false when a test set GooglePlayGames.PlayGamesPlatform.TestSignInFails. ReportScore records the
// score in PlayGamesPlatform.ReportedScores and answers true. ResetStandIn() signs the user out.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            GooglePlayGames.PlayGamesPlatform.RecordScore(score, board);
            if (callback != null)
            {
                callback(true);
            }
        }

        public static void ShowAchievementsUI()
        {
            GooglePlayGames.PlayGamesPlatform.ShowUI("achievements");
        }

        /// <summary>Back to a signed-out user.</summary>
        public static void ResetStandIn()
        {
            user.Reset();
        }

        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                EngineHost.NextFrame(() =>
                {
                    authenticated = !GooglePlayGames.PlayGamesPlatform.TestSignInFails;
                    if (callback != null)
                    {
                        callback(authenticated);
                    }
                });
            }

            internal void Reset()
            {
                authenticated = false;
            }
        }
    }
}
