// Stand-in for the Play Games sign-in and reporting service (namespaces GooglePlayGames,
// GooglePlayGames.BasicApi, GooglePlayGames.BasicApi.Events, GooglePlayGames.OurUtils).
// Nothing leaves the machine. Sign-in (through UnityEngine.Social.localUser) succeeds for a local
// player unless a test sets TestSignInFails. Scores, achievement unlocks and event increments are
// recorded in the public statics below (tests read them) and answered true. The Show...UI calls
// write a log line. ResetStandIn() clears it all.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        /// <summary>Test hook: when true, the next sign-ins answer false.</summary>
        public static bool TestSignInFails;

        /// <summary>Test record: every reported score by board id, in order (Social.ReportScore).</summary>
        public static readonly Dictionary<string, List<long>> ReportedScores = new Dictionary<string, List<long>>();

        /// <summary>Test record: unlocked achievement ids, each once, in first-unlock order.</summary>
        public static readonly List<string> UnlockedAchievements = new List<string>();

        /// <summary>Test record: the sum of the steps given to each event id.</summary>
        public static readonly Dictionary<string, ulong> EventSteps = new Dictionary<string, ulong>();

        /// <summary>Test record: the service screens asked for, e.g. "leaderboard",
        /// "leaderboard:ID", "achievements".</summary>
        public static readonly List<string> ShownUI = new List<string>();

        private static PlayGamesPlatform instance;

        private readonly IEventsClient events = new EventsClient();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public IEventsClient Events
        {
            get { return events; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void ShowLeaderboardUI()
        {
            ShowUI("leaderboard");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            ShowUI("leaderboard:" + leaderboardId);
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback)
        {
            if (!UnlockedAchievements.Contains(achievementID))
            {
                UnlockedAchievements.Add(achievementID);
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>Back to a fresh stand-in: no instance, sign-in succeeds, nothing recorded.</summary>
        public static void ResetStandIn()
        {
            instance = null;
            TestSignInFails = false;
            ReportedScores.Clear();
            UnlockedAchievements.Clear();
            EventSteps.Clear();
            ShownUI.Clear();
        }

        internal static void ShowUI(string what)
        {
            ShownUI.Add(what);
            UnityEngine.Debug.Log("[play games stand-in] show " + what);
        }

        internal static void RecordScore(long score, string board)
        {
            List<long> scores;
            if (!ReportedScores.TryGetValue(board, out scores))
            {
                scores = new List<long>();
                ReportedScores[board] = scores;
            }
            scores.Add(score);
        }

        private sealed class EventsClient : IEventsClient
        {
            public void IncrementEvent(string eventId, uint stepsToIncrement)
            {
                ulong sum;
                EventSteps.TryGetValue(eventId, out sum);
                EventSteps[eventId] = sum + stepsToIncrement;
            }
        }
    }

    public class PlayGamesUserProfile
    {
        protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    /// <summary>Success codes are above zero, failures below.</summary>
    public enum ResponseStatus
    {
        Success = 1,
        Failed = -1
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

namespace GooglePlayGames.OurUtils
{
    // Only named in a using line (Player.cs:3); a namespace in a separate assembly needs one type.
    internal class NamespaceMarker
    {
    }
}
