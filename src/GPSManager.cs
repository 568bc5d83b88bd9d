/*
 * Connects game progress to Google Play Games services. Start configures the platform with saved
 * games enabled, activates it and signs the local user in, keeping the outcome in the static
 * ISAUTHENTICATE flag. Every other method is static and can be called from anywhere; each checks
 * that flag and skips the online part when it is false. The game and visit counters live in
 * PrefManager preferences and are incremented even while signed out, so the next signed-in report
 * carries the full total. Level and stage come from PreLoadSceneController's static fields, and
 * difficulty comes from GameParametrs.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

public class GPSManager : MonoBehaviour {
	/// <summary>
	/// Sign-in state shared by all reporting methods. It stays false until the Authenticate
	/// callback reports success, so calls made before sign-in finishes, or after a failed sign-in,
	/// send nothing and are not retried.
	/// </summary>
	public static bool ISAUTHENTICATE = false;
	
	void Start ()
	{
		// Cleared first so that the static flag is false while a new sign-in attempt is pending.
		ISAUTHENTICATE = false;
		// The configuration goes to InitializeInstance before Activate makes Play Games the Social
		// platform, and Social.localUser below then authenticates through it.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.Activate ();
		// The callback may run after Start has returned, so the flag changes only once sign-in
		// completes.
		Social.localUser.Authenticate ((bool success) => {
			if (success)
			{
				ISAUTHENTICATE = true;
			}
			else
			{
				ISAUTHENTICATE = false;
			}
		});
	}

	/// <summary>
	/// Posts the stored destroyed-enemy total to its leaderboard and unlocks at most one milestone
	/// achievement per call.
	/// </summary>
	public static void NumEnemiesDestroy()
	{
		if(ISAUTHENTICATE)
		{
			// The count is only read here, so the caller must update it in preferences beforehand.
			int numDestroy = PrefManager.GetIntPref(PrefManager.NumEnemiseDestroy);
			// The result callbacks here and throughout the class are empty, so a failed report is
			// neither retried nor logged.
			Social.ReportScore (numDestroy, "YOUR_LEADERBOARD_NUMDESTROYED_ID", (bool success) => {
			});
			// The else-if chain tests the highest threshold first, so only the top tier reached is
			// unlocked. For example, 12000 unlocks the 10000 tier alone, 150 unlocks the 100 tier,
			// and anything below 100 unlocks nothing. A lower tier is unlocked only by a call made
			// while the total sits within its range.
			if(numDestroy>=32000)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_BATTLE_MASTER_ID", (bool success) => {
				});
			}
			else if(numDestroy>=20000)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ABSOLUTE_ID", (bool success) => {
				});
			}
			else if(numDestroy>=10000)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_SLAUGHTERHOUSE_ID", (bool success) => {
				});
			}
			else if(numDestroy>=5000)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_BATTLE_FAN_ID", (bool success) => {
				});
			}
			else if(numDestroy>=1000)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_EXPERIENCED_COMMANDER_ID", (bool success) => {
				});
			}
			else if(numDestroy>=100)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_BEGINNER_COMMANDER_ID", (bool success) => {
				});
			}
		}
	}

	/// <summary>
	/// Adds one game to the stored counter, starting at 1 when no value exists yet, then reports
	/// the total if signed in.
	/// </summary>
	public static void NumGames()
	{
		if(!PrefManager.HasPref(PrefManager.NumGame))
		{
			PrefManager.SetPref(PrefManager.NumGame, 1);
		}
		else
		{
			PrefManager.SetPref(PrefManager.NumGame, PrefManager.GetIntPref(PrefManager.NumGame)+1);
		}
		if(ISAUTHENTICATE)
		{
			// The total is read back after the write, so the incremented value is sent: a stored 4
			// becomes 5, and 5 is reported.
			Social.ReportScore (PrefManager.GetIntPref(PrefManager.NumGame), "YOUR_LEADERBOARD_NUMPARTICIPATED_ID", (bool success) => {
			});
		}
	}

	/// <summary>
	/// Same pattern as NumGames, applied to the visit counter and its own leaderboard.
	/// </summary>
	public static void NumVisits()
	{
		if(!PrefManager.HasPref(PrefManager.NumVisits))
		{
			PrefManager.SetPref(PrefManager.NumVisits, 1);
		}
		else
		{
			PrefManager.SetPref(PrefManager.NumVisits, PrefManager.GetIntPref(PrefManager.NumVisits)+1);
		}
		if(ISAUTHENTICATE)
		{
			Social.ReportScore (PrefManager.GetIntPref(PrefManager.NumVisits), "YOUR_LEADERBOARD_NUMENTRANCES_ID", (bool success) => {
			});
		}
	}

	/// <summary>
	/// Unlocks one achievement; nothing is stored locally, so a call made while signed out is lost.
	/// </summary>
	public static void OpenAtom()
	{
		if(ISAUTHENTICATE)
		{
			PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_MY_2ND_BRAIN_ID", (bool success) => {
			});
		}
	}

	/// <summary>
	/// Submits the given score as is; no local best-score check is made here.
	/// </summary>
	public static void ReportToChampionsTable(int score)
	{
		if(ISAUTHENTICATE)
		{
			Social.ReportScore (score, "YOUR_LEADERBOARD_BESTSCORES_ID", (bool success) => {
			});
		}
	}

	/// <summary>
	/// Same as ReportToChampionsTable, but for the experience leaderboard.
	/// </summary>
	public static void ReportToXpTable(int exp)
	{
		if(ISAUTHENTICATE)
		{
			Social.ReportScore (exp, "YOUR_LEADERBOARD_EXPERIENCEEARNED_ID", (bool success) => {
			});
		}
	}

	/// <summary>
	/// Adds money to a Play Games event counter; any exception from the event call is caught and
	/// ignored, so a failure never reaches the caller.
	/// </summary>
	public static void ReportToEarnTable(int money)
	{
		if(ISAUTHENTICATE)
		{
			try
			{
				PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_EVENT_EARNED_MONEY_ID", (uint)money);
			}
			catch(Exception)
			{
			}
		}
	}

	/// <summary>
	/// Mirror of ReportToEarnTable for the spent-money event.
	/// </summary>
	public static void ReportToSpendTable(int money)
	{
		if(ISAUTHENTICATE)
		{
			try
			{
				PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_EVENT_SPENT_MONEY_ID", (uint)money);
			}
			catch(Exception)
			{
			}
		}
	}

	/// <summary>
	/// Unlocks the reward achievement on every call, repeats included, and posts days to the streak
	/// leaderboard.
	/// </summary>
	public static void ReportToRewardTable(int days)
	{
		if(ISAUTHENTICATE)
		{
			PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_LUCKY_ONE_ID", (bool success) => {
			});
			Social.ReportScore (days, "YOUR_LEADERBOARD_DAYINSTREAK_ID", (bool success) => {
			});
		}
	}

	/// <summary>
	/// Tower ids 1, 2 and 3 map to their achievements; any other id does nothing.
	/// </summary>
	public static void TowerMagazine(int id)
	{
		if(ISAUTHENTICATE)
		{
			if(id==1)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ELITE_TOWER_1_ID", (bool success) => {
				});
			}
			else if(id==2)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ELITE_TOWER_2_ID", (bool success) => {
				});
			}
			else if(id==3)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ELITE_TOWER_3_ID", (bool success) => {
				});
			}
		}
	}

	/// <summary>
	/// Unlocks one fixed difficulty achievement.
	/// </summary>
	public static void UnlockUnrealLevelDifficulty()
	{
		if(ISAUTHENTICATE)
		{
			PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_UNREAL_DIFFICULTY_ID", (bool success) => {
			});
		}
	}

	/// <summary>
	/// Unlocks one fixed difficulty achievement.
	/// </summary>
	public static void UnlockChampionLevelDifficulty()
	{
		if(ISAUTHENTICATE)
		{
			PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_CHAMPION_DIFFICULTY_ID", (bool success) => {
			});
		}
	}

	/// <summary>
	/// Unlocks achievements for the level and difficulty currently set. The level checks require
	/// stage 1 and cover only levels 0, 1, 2, 4, 6 and 8, while the difficulty checks run
	/// independently. For example, idLevel 4, idStage 1 and DIFFICULT 0 unlock both the level 4 and
	/// the difficulty 0 achievements, whereas idLevel 3 unlocks no level achievement.
	/// </summary>
	public static void UnlockAchivements()
	{
		if (ISAUTHENTICATE)
		{
			if(PreLoadSceneController.idLevel==0 && PreLoadSceneController.idStage==1)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_LEVEL_0_ID", (bool success) => {
				});
			}
			if(PreLoadSceneController.idLevel==1 && PreLoadSceneController.idStage==1)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_LEVEL_1_ID", (bool success) => {
				});
			}
			if(PreLoadSceneController.idLevel==2 && PreLoadSceneController.idStage==1)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_LEVEL_2_ID", (bool success) => {
				});
			}
			if(PreLoadSceneController.idLevel==4 && PreLoadSceneController.idStage==1)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_LEVEL_4_ID", (bool success) => {
				});
			}
			if(PreLoadSceneController.idLevel==6 && PreLoadSceneController.idStage==1)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_LEVEL_6_ID", (bool success) => {
				});
			}
			if(PreLoadSceneController.idLevel==8 && PreLoadSceneController.idStage==1)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_LEVEL_8_ID", (bool success) => {
				});
			}

			// Only DIFFICULT values 0 and 1 have an achievement here; other values add nothing.
			if(GameParametrs.DIFFICULT==0)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_DIFFICULTY_0_ID", (bool success) => {
				});
			}
			if(GameParametrs.DIFFICULT==1)
			{
				PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_DIFFICULTY_1_ID", (bool success) => {
				});
			}
		}
	}

	/// <summary>
	/// Reports the locally stored score for the current level and stage to the leaderboard for that
	/// pair.
	/// </summary>
	public static void ReportScores()
	{
		if(ISAUTHENTICATE)
		{
			// Levels 0 to 6 have leaderboards for stages -1, 0 and 1, and levels 7 to 10 only for
			// stages 0 and 1. Any other pair, such as level 8 stage -1 or level 11, falls through
			// both switches and reports nothing.
			switch(PreLoadSceneController.idLevel)
			{
			case 0:
				switch(PreLoadSceneController.idStage)
				{
				case -1:
					// The score is read from PrefManager keyed by level and stage, so it must be
					// saved before this call for the new value to be sent.
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_0_STAGE_M1_ID", (bool success) => {
					});
					break;
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_0_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_0_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 1:
				switch(PreLoadSceneController.idStage)
				{
				case -1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_1_STAGE_M1_ID", (bool success) => {
					});
					break;
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_1_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_1_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 2:
				switch(PreLoadSceneController.idStage)
				{
				case -1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_2_STAGE_M1_ID", (bool success) => {
					});
					break;
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_2_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_2_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 3:
				switch(PreLoadSceneController.idStage)
				{
				case -1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_3_STAGE_M1_ID", (bool success) => {
					});
					break;
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_3_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_3_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 4:
				switch(PreLoadSceneController.idStage)
				{
				case -1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_4_STAGE_M1_ID", (bool success) => {
					});
					break;
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_4_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_4_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 5:
				switch(PreLoadSceneController.idStage)
				{
				case -1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_5_STAGE_M1_ID", (bool success) => {
					});
					break;
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_5_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_5_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 6:
				switch(PreLoadSceneController.idStage)
				{
				case -1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_6_STAGE_M1_ID", (bool success) => {
					});
					break;
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_6_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_6_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 7:
				switch(PreLoadSceneController.idStage)
				{
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_7_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_7_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 8:
				switch(PreLoadSceneController.idStage)
				{
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_8_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_8_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 9:
				switch(PreLoadSceneController.idStage)
				{
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_9_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_9_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			case 10:
				switch(PreLoadSceneController.idStage)
				{
				case 0:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_10_STAGE_0_ID", (bool success) => {
					});
					break;
				case 1:
					Social.ReportScore (PrefManager.GetIntPref (PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage), "YOUR_LEADERBOARD_LEVEL_10_STAGE_1_ID", (bool success) => {
					});
					break;
				}
				break;
			}
		}
	}
}
