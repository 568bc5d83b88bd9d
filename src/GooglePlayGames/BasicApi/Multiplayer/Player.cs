namespace GooglePlayGames.BasicApi.Multiplayer
{
    using GooglePlayGames.OurUtils;

    /// <summary>
    /// Provides information about a player in the context of a real-time
    /// multiplayer match (including local player).
    /// </summary>
    public class Player : PlayGamesUserProfile
    {
        /// <summary>
        /// Only code in this assembly can construct it; every value passes straight to the base
        /// profile.
        /// </summary>
        internal Player(string displayName, string playerId, string avatarUrl)
            : base(displayName, playerId, avatarUrl)
        {
        }
    }
}
