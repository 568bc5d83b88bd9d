/*
 * At scene start, configures Google Play Games with saved games enabled, makes it the active
 * Social platform and tries to sign the local user in, only logging a warning on failure.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LoadPlugins : MonoBehaviour
{
    private void Start()
    {
        StartGPS();
    }

    private void StartGPS()
    {
        PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();
        PlayGamesPlatform.InitializeInstance(configuration);
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) =>
        {
            if (!success)
            {
                Debug.LogWarning("Failed to sign in with Google Play Games.");
            }
        });
    }
}
