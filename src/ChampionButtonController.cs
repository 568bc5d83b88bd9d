/*
 * Shows the leaderboard button only once UnlockLevel reaches 4. On Start it sums the stored scores
 * of stages 0–2 for every level from 0 through unlockLevel and reports the total to GPSManager.
 * Call opens the Play Games leaderboard only when authenticated.
 */
using UnityEngine;
using GooglePlayGames;

public class ChampionButtonController : MonoBehaviour {

	void Start () 
    {
        if (PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            int unlockLevel = PrefManager.GetIntPref(PrefManager.UnlockLevel);
            if (unlockLevel < 4)
                gameObject.SetActive(false);
            else
            {
                int score = 0;
                // The bound is inclusive; stages with no stored score are skipped.
                for (int i = 0; i <= unlockLevel; i++)
                    for (int j = 0; j < 3; j++)
                        if (PrefManager.HasPref(PrefManager.LevelStageScore, i, j))
                            score += PrefManager.GetIntPref(PrefManager.LevelStageScore, i, j);
                GPSManager.ReportToChampionsTable(score);
            }
        }
        else
            gameObject.SetActive(false);
	}
	
    public void Call()
    {
        if (GPSManager.ISAUTHENTICATE)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        }
        
    }
}
