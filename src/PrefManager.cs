/*
 * Static helpers around Unity's PlayerPrefs, plus the key names the game stores under. The indexed
 * overloads build a composite key by appending "_" and each int in order. Get, Set and Has calls
 * must therefore pass the same name and the same ints to reach the same entry. For example,
 * SetPref(LevelStageScore, 2, 5, v) writes "Level_Stage_Score__2_5", with a doubled underscore
 * because the prefix ends in "_". Getters return the PlayerPrefs default (0, 0f or an empty
 * string) for a key that was never set. All members are static, so callers never need an instance.
 */
using UnityEngine;

public class PrefManager : MonoBehaviour 
{
    /// <summary>
    /// Key names follow. They are mutable public statics, so assigning a new string to one changes
    /// the key that every caller reads and writes.
    /// </summary>
    public static string Difficult = "Difficult";

    public static string SoundEffect = "SoundEffect";
    public static string SoundMusic = "SoundMusic";

    /// <summary>
    /// PreLoadSceneController reads this as an int and only tries ads while it is above 0.
    /// tower_menu only checks whether it exists, and its presence ends the lesson hints.
    /// </summary>
    public static string UnlockLevel = "UnlockLevel";
    public static string UnlockStage = "UnlockStage";
    public static string UnlockTowerID = "UnlockTowerID";

    //bonus
    public static string TowerNumAfterStage = "TowerNumAfterStage_";
    /// <summary>
    /// This group mirrors the InStage and AutoSave tower groups below field by field, under
    /// different prefixes. Only the Num keys in these groups end in "_".
    /// </summary>
    public static string TowerTypeAfterStage = "TowerTypeAfterStage";
    public static string TowerLevelAfterStage = "TowerLevelAfterStage";
    public static string TowerXAfterStage = "TowerXAfterStage";
    public static string TowerYAfterStage = "TowerYAfterStage";
    public static string TowerAngAfterStage = "TowerAngAfterStage";
    public static string TowerStarsAfterStage = "TowerStarsAfterStage";
    public static string TowerXpDamageAfterStage = "TowerXpDamageAfterStage";
    public static string TowerXpSpeedAfterStage = "TowerXpSpeedAfterStage";
    public static string TowerXPAfterStage = "TowerXPAfterStage";
    public static string StageMoney = "StageMoney";

    //bonus
    public static string TowerNumInStage = "TowerNumInStage_";
    public static string TowerTypeInStage = "TowerTypeInStage";
    public static string TowerLevelInStage = "TowerLevelInStage";
    public static string TowerXInStage = "TowerXInStage";
    public static string TowerYInStage = "TowerYInStage";
    public static string TowerAngInStage = "TowerAngInStage";
    public static string TowerStarsInStage = "TowerStarsInStage";
    public static string TowerXpDamageInStage = "TowerXpDamageInStage";
    public static string TowerXpSpeedInStage = "TowerXpSpeedInStage";
    public static string TowerXPInStage = "TowerXPInStage";

    // game scene bonus
    public static string AutoSaveIdLevel = "AutoSaveIdLevel";
    public static string AutoSaveIdStage = "AutoSaveIdStage";

    public static string AutoSaveEarnMoneyToBonus = "AutoSaveEarnMoneyToBonus";
    public static string AutoSaveEarnLifeToBonus = "AutoSaveEarnLifeToBonus";
    public static string AutoSaveSpendMoney = "AutoSaveSpendMoney";

    //game scene
    public static string AutoSaveStageMoney = "AutoSaveStageMoney";
    public static string AutoSaveStageLife = "AutoSaveStageLife";
    public static string AutoSaveStageNumWave = "AutoSaveStageNumWave";
    public static string AutoSaveStageNumWaveTotal = "AutoSaveStageNumWaveTotal";
    /// <summary>
    /// tower_menu treats the presence of this key, like UnlockLevel, as the end of its lesson
    /// hints, whatever value is stored.
    /// </summary>
    public static string AutoSaveStageDifficult = "AutoSaveStageDifficult";

    public static string AutoSaveTowerNumInStage = "AutoSaveTowerNumInStage_";
    public static string AutoSaveTowerTypeInStage = "AutoSaveTowerTypeInStage";
    public static string AutoSaveTowerLevelInStage = "AutoSaveTowerLevelInStage";
    public static string AutoSaveTowerXInStage = "AutoSaveTowerXInStage";
    public static string AutoSaveTowerYInStage = "AutoSaveTowerYInStage";
    public static string AutoSaveTowerAngInStage = "AutoSaveTowerAngInStage";
    public static string AutoSaveTowerStarsInStage = "AutoSaveTowerStarsInStage";
    public static string AutoSaveTowerXpDamageInStage = "AutoSaveTowerXpDamageInStage";
    public static string AutoSaveTowerXpSpeedInStage = "AutoSaveTowerXpSpeedInStage";
    public static string AutoSaveTowerXPInStage = "AutoSaveTowerXPInStage";

    public static string AutoSaveIsShowAddLife = "AutoSaveIsShowAddLife";
    public static string AutoSaveIsShowAddLifeLose = "AutoSaveIsShowAddLifeLose";

    //bonusMenu
    public static string BonusDamage = "BonusDamage";
    public static string BonusAS = "BonusAS";

    /// <summary>
    /// These prefixes already end in "_" and the indexed overloads add another, so
    /// SetPref(PlaneBonus, 2, 7) stores 7 under "Plane_IdBonus__2".
    /// </summary>
    public static string PlaneBonus = "Plane_IdBonus_";
    public static string PlaneSubBonus = "Plane_Sub_Bonus_";
    public static string PlaneDamageBonus = "Plane_Damage_Bonus_";

    public static string RocketBonus = "Rocket_IdBonus_";
    public static string RocketSubBonus = "Rocket_Sub_Bonus_";
    public static string RocketDamageBonus = "Rocket_Damage_Bonus_";

    public static string TowerBonus = "Tower_IdBonus_";

    public static string TowerDamageBonus = "Tower_Damage_Bonus_";
    public static string TowerAttackSpeedBonus = "Tower_AttackSpeed_Bonus_";
    public static string TowerSubBonus = "Tower_Sub_Bonus_";
    public static string TowerSubChooseBonus = "Tower_Sub_Choose_Bonus_";

    public static string PlayerBonus = "Player_IdBonus_";
    public static string PlayerSteps = "Player_IdBonus_Step_";

    //magazine
    public static string MagazineMoney = "Magazine_Money";
    public static string MagazineExpirienceLevel = "Magazine_ExpirienceLevel";
    public static string MagazineExpirience = "Magazine_Expirience";

    /// <summary>
    /// These also end in "_", so the same doubled underscore appears once an int is added.
    /// </summary>
    public static string LevelStageScore = "Level_Stage_Score_";
    public static string LevelStageDiff = "Level_Stage_Diff_";
    public static string LevelStageLifes = "Level_Stage_Lifes_";

    /// <summary>
    /// Only presence matters to PreLoadSceneController: any stored value suppresses the video ad.
    /// </summary>
    public static string NoAD = "NoAD";
    public static string CurAdvice = "CurAdvice";

    public static string IsUnrealUnlock = "IsUnrealUnlock";
    public static string IsShowUnrealUnlock = "IsShowUnrealUnlock";
    public static string IsChampionUnlock = "IsChampionUnlock";
    public static string IsShowChampionUnlock = "IsShowChampionUnlock";
    public static string IsShowRate = "IsShowRate";
    public static string LastDateVisit = "LastDateVisit";
    /// <summary>
    /// PreLoadSceneController only tests whether this key exists. If it is absent the arena stage
    /// is 0; if present the stage is a random 1 or 2.
    /// </summary>
    public static string DaysPlay = "DaysPlay";
    public static string RewardBonusDmg = "RewardBonusDmg";
    public static string RewardBonusMoney = "RewardBonusMoney";

    public static string NumSessions = "NumSessions";
    public static string TotalMoney = "TotalMoney";
    public static string NumWatchAD = "NumWatchAD";

    public static string IsShare = "IsShare";

    public static string IsMagazineFirstLoadingComplite = "IsMagazineFirstLoadingComplite";

    public static string IsSkipReward = "IsSkipReward";

    public static string IsArenaLoseToday = "IsArenaLoseToday";

    public static string IsUnlockFPS = "IsUnlockFPSv2.1";

    /// <summary>
    /// Lesson flags. tower_menu stores 1 in several of them so that a hint appears once. Its checks
    /// test presence only, so any stored value counts as shown.
    /// </summary>
    public static string IsShowAdviceDescChooseScene = "IsShowAdviceDescChooseScene";
    public static string IsShowAdvicePlayBtnChooseScene = "IsShowAdvicePlayBtnChooseScene";
    public static string IsShowAdviceDescMagazineScene = "IsShowAdviceDescMagazineScene";
    public static string IsShowAdviceNoXpMagazineScene = "IsShowAdviceNoXpMagazineScene";
    public static string IsShowAdviceNoMoneyMagazineScene = "IsShowAdviceNoMoneyMagazineScene";
    public static string IsShowAdviceSetupTowerGameScene = "IsShowAdviceSetupTowerGameScene";
    public static string IsShowAdviceOpenMenuTowerGameScene = "IsShowAdviceOpenMenuTowerGameScene";
    /// <summary>
    /// Until tower_menu.updateTower first stores this key, tower_menu.deleteTower and the menu's
    /// close routine do nothing.
    /// </summary>
    public static string IsShowAdviceDescMenuTowerGameScene = "IsShowAdviceDescMenuTowerGameScene";
    public static string IsShowAdviceCloseMenuTowerGameScene = "IsShowAdviceCloseMenuTowerGameScene";
    public static string IsShowAdviceStartWarGameScene = "IsShowAdviceStartWarGameScene";
    public static string IsEndShowAdviceGameScene = "IsEndShowAdviceGameScene";

    public static string IsShowAdviceTower1GameScene = "IsShowAdviceTower1GameScene";
    public static string IsShowAdviceTower2GameScene = "IsShowAdviceTower2GameScene";
    public static string IsShowAdviceTower3GameScene = "IsShowAdviceTower3GameScene";
    public static string IsShowAdviceTowerUpXpGameScene = "IsShowAdviceTowerUpXpGameScene";
    public static string IsShowAdviceDescTowerUpXpGameScene = "IsShowAdviceDescTowerUpXpGameScene";
    public static string IsShowAdviceTowerUpXpDmgGameScene = "IsShowAdviceTowerUpXpDmgGameScene";
    public static string IsShowAdviceTowerUpXpSpeedGameScene = "IsShowAdviceTowerUpXpSpeedGameScene";

    public static string GreatEqualizer = "GreatEqualizer";

    public static string Data = "Data";

    public static string IsAfterAdsCrash = "IsAfterAdsCrash";

    public static string NumWatchADs = "NumWatchADs";

    public static string NumVisits = "NumVisits";
    public static string NumGame = "NumGame";
    public static string NumEnemiseDestroy = "NumEnemiseDestroy";

    public static string stringItemDonate = "stringItemDonate";
    public static bool HasDataPref()
    {
        if (PlayerPrefs.HasKey(Data))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plain existence test. The int overloads below test the same composite keys that the matching
    /// getters and setters build, e.g. HasPref(name, 1, 2) checks name + "_1_2".
    /// </summary>
    public static bool HasPref(string name)
    {
        if (PlayerPrefs.HasKey(name))
        {
            return true;
        }
        return false;
    }

    public static bool HasPref(string name, int arg)
    {
        if (PlayerPrefs.HasKey(name + "_" + arg))
        {
            return true;
        }
        return false;
    }

    public static bool HasPref(string name, int arg1, int arg2)
    {
        if (PlayerPrefs.HasKey(name + "_" + arg1 + "_" + arg2))
        {
            return true;
        }
        return false;
    }

    public static bool HasPref(string name, int arg1, int arg2, int arg3)
    {
        if (PlayerPrefs.HasKey(name + "_" + arg1 + "_" + arg2 + "_" + arg3))
        {
            return true;
        }
        return false;
    }

    public static string GetDataPref()
    {
        return PlayerPrefs.GetString(Data);
    }

    /// <summary>
    /// PlayerPrefs returns an empty string for a missing key, so absence and a stored empty string
    /// look the same; use HasPref to tell them apart.
    /// </summary>
    public static string GetStringPref(string name)
    {
        if (HasPref(name))
        {

        }
        return PlayerPrefs.GetString(name);
    }

    /// <summary>
    /// A missing key reads as 0, the same as a stored 0. This is why PreLoadSceneController's
    /// UnlockLevel check treats an absent key and 0 alike.
    /// </summary>
    public static int GetIntPref(string name)
    {
        if (HasPref(name))
        {

        }
        return PlayerPrefs.GetInt(name);
    }

    /// <summary>
    /// An arg of -1 gives "name_-1", a key distinct from "name_1".
    /// </summary>
    public static string GetStringPref(string name, int arg)
    {
        string _name = name + "_" + arg;
        if (HasPref(_name))
        {

        }
        return PlayerPrefs.GetString(_name);
    }

    public static int GetIntPref(string name, int arg)
    {
        string _name = name + "_" + arg;
        if (HasPref(_name))
        {

        }
        return PlayerPrefs.GetInt(_name);
    }

    /// <summary>
    /// Order matters: the ints (1, 2) and (2, 1) name different keys.
    /// </summary>
    public static int GetIntPref(string name, int arg1, int arg2)
    {
        string _name = name + "_" + arg1 + "_" + arg2;
        if (HasPref(_name))
        {

        }
        return PlayerPrefs.GetInt(_name);
    }

    public static int GetIntPref(string name, int arg1, int arg2, int arg3)
    {
        string _name = name + "_" + arg1 + "_" + arg2 + "_" + arg3;
        if (HasPref(_name))
        {

        }
        return PlayerPrefs.GetInt(_name);
    }

    /// <summary>
    /// A missing key reads as 0f, indistinguishable from a stored zero.
    /// </summary>
    public static float GetFloatPref(string name)
    {
        if (HasPref(name))
        {

        }
        return PlayerPrefs.GetFloat(name);
    }

    public static float GetFloatPref(string name, int arg)
    {
        string _name = name + "_" + arg;
        if (HasPref(_name))
        {

        }
        return PlayerPrefs.GetFloat(_name);
    }

    public static float GetFloatPref(string name, int arg1, int arg2)
    {
        string _name = name + "_" + arg1 + "_" + arg2;
        if (HasPref(_name))
        {

        }
        return PlayerPrefs.GetFloat(_name);
    }

    public static float GetFloatPref(string name, int arg1, int arg2, int arg3 )
    {
        string _name = name + "_" + arg1 + "_" + arg2 + "_" + arg3;
        if (HasPref(_name))
        {

        }
        return PlayerPrefs.GetFloat(_name);
    }

    public static void SetDataPref()
    {

    }

    /// <summary>
    /// In every setter the last argument is the value and the ints before it are key parts, so the
    /// argument count sets the key depth. SetPref(name, 5) stores 5 under name, and SetPref(name,
    /// 2, 5) stores 5 under name_2.
    /// </summary>
    public static void SetPref(string name, string value)
    {
        PlayerPrefs.SetString(name, value);
    }

    public static void SetPref(string name, int value)
    {
        PlayerPrefs.SetInt(name, value);
    }

    public static void SetPref(string name, float value)
    {
        PlayerPrefs.SetFloat(name, value);
    }

    public static void SetPref(string name, int arg, string value)
    {
        string _name = name + "_" + arg;
        PlayerPrefs.SetString(_name, value);
    }

    /// <summary>
    /// The overload is chosen by the static type of the last argument. SetPref(name, 2, 5f) picks
    /// the float version below and writes a float under name_2, which must be read back with
    /// GetFloatPref(name, 2).
    /// </summary>
    public static void SetPref(string name, int arg, int value)
    {
        string _name = name + "_" + arg;
        PlayerPrefs.SetInt(_name, value);
    }

    public static void SetPref(string name, int arg, float value)
    {
        string _name = name + "_" + arg;
        PlayerPrefs.SetFloat(_name, value);
    }

    /// <summary>
    /// Two-part key: SetPref(name, 1, 2, 3) stores 3 under name_1_2.
    /// </summary>
    public static void SetPref(string name, int arg1, int arg2, int value)
    {
        string _name = name + "_" + arg1 + "_" + arg2;
        PlayerPrefs.SetInt(_name, value);
    }

    /// <summary>
    /// With four ints, the first three form the key and the fourth is the stored value.
    /// </summary>
    public static void SetPref(string name, int arg1, int arg2, int arg3, int value)
    {
        string _name = name + "_" + arg1 + "_" + arg2 + "_" + arg3;
        PlayerPrefs.SetInt(_name, value);
    }

    public static void SetPref(string name, int arg1, int arg2, float value)
    {
        string _name = name + "_" + arg1 + "_" + arg2;
        PlayerPrefs.SetFloat(_name, value);
    }

    public static void SetPref(string name, int arg1, int arg2, int arg3, float value)
    {
        string _name = name + "_" + arg1 + "_" + arg2 + "_" + arg3;
        PlayerPrefs.SetFloat(_name, value);
    }
}
