/*
 * Persists in-stage progress to prefs from the static state of interface_controller,
 * PreLoadSceneController and level_factory. Both save methods walk the towers hierarchy three
 * levels deep, ask each active tower to save itself under a running index, then store how many
 * were saved. SaveProgressStage keys its data by level and stage, while AutoSaveProgressStage
 * fills one fixed slot, including wave and difficulty, for resuming an interrupted stage.
 */
using UnityEngine;

public class SaveSemiStageProgress : MonoBehaviour
{
    public void SaveProgressStage()
    {
        PrefManager.SetPref(PrefManager.StageMoney, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, interface_controller.money);
        // Only active towers take an index, so the indices run 0 to n-1 with no gaps, and n is
        // what gets written as the count.
        int countChild = 0;
        // Towers sit at level_factory.towers → group i → subgroup j → tower c; inactive objects at
        // the last level are skipped.
        for (int i = 0; i < level_factory.towers.childCount; i++)
        {
            for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
            {
                for (int c = 0; c < level_factory.towers.GetChild(i).GetChild(j).childCount; c++)
                {
                    if (level_factory.towers.GetChild(i).GetChild(j).GetChild(c).gameObject.activeSelf)
                    {
                        level_factory.towers.GetChild(i).GetChild(j).GetChild(c).GetComponent<tower_controller>().SaveInProgressStage(countChild);
                        countChild++;
                    }
                }
            }
        }
        PrefManager.SetPref(PrefManager.TowerNumInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, countChild);
    }

    /// <summary>
    ///  сохранение прогресса игры (в случае закрытия игры во время уровня) 
    /// </summary>
    public void AutoSaveProgressStage(int numWave, int numWaveTotal)
    {
        // Unlike SaveProgressStage, these keys carry no level or stage suffix, so each call
        // overwrites the single autosave slot and records which level and stage it belongs to.
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, PreLoadSceneController.idLevel);
        PrefManager.SetPref(PrefManager.AutoSaveIdStage, PreLoadSceneController.idStage);
        PrefManager.SetPref(PrefManager.AutoSaveEarnLifeToBonus, interface_controller.earnLifeToBonus);
        PrefManager.SetPref(PrefManager.AutoSaveEarnMoneyToBonus, interface_controller.earnMoneyToBonus);
        PrefManager.SetPref(PrefManager.AutoSaveSpendMoney, interface_controller.spendMoney);
        PrefManager.SetPref(PrefManager.AutoSaveStageMoney, interface_controller.money);
        PrefManager.SetPref(PrefManager.AutoSaveStageLife, interface_controller.life);
        PrefManager.SetPref(PrefManager.AutoSaveStageNumWave, numWave);
        PrefManager.SetPref(PrefManager.AutoSaveStageNumWaveTotal, numWaveTotal);
        PrefManager.SetPref(PrefManager.AutoSaveStageDifficult, GameParametrs.DIFFICULT);
        int countChild = 0;
        for (int i = 0; i < level_factory.towers.childCount; i++)
        {
            for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
            {
                for (int c = 0; c < level_factory.towers.GetChild(i).GetChild(j).childCount; c++)
                {
                    if (level_factory.towers.GetChild(i).GetChild(j).GetChild(c).gameObject.activeSelf)
                    {
                        level_factory.towers.GetChild(i).GetChild(j).GetChild(c).GetComponent<tower_controller>().AutoSaveInProgressStage(countChild);
                        countChild++;
                    }
                }
            }
        }
        PrefManager.SetPref(PrefManager.AutoSaveTowerNumInStage, countChild);
    }

    public void DeleteProgressStage()
    {
        // Deletes just the key built as TowerNumInStage_level_stage for the current level and
        // stage; no other pref is removed here.
        PlayerPrefs.DeleteKey(PrefManager.TowerNumInStage + "_" + PreLoadSceneController.idLevel + "_" + PreLoadSceneController.idStage);
    }
}
