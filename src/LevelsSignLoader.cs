/*
 * Restores level and stage unlocks on the level-choice screen from saved preferences. Each child
 * of this object is a ChooseLevelMainButton, and its sibling index is its level number. Start
 * either unlocks everything up to the saved level and stage and then opens the next stage, or, on
 * a fresh profile, opens only level 0 stage 0. Afterwards it checks whether the unreal and
 * champion difficulties have just been earned.
 */
using UnityEngine;

public class LevelsSignLoader : MonoBehaviour {
    /// <summary>
    /// Saved pair: stages 0 to idStage of level idLevel are unlocked, and the stage after them is
    /// opened.
    /// </summary>
    private int idLevel;
    private int idStage;
    public ScrollController scroll;
    public GameObject unrealUI;
    public GameObject championUI;

    void Start () {// Инициализация эллементов интерфейса выбора уровней
        if (PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            idLevel = PrefManager.GetIntPref(PrefManager.UnlockLevel);//Записать из PlayerPrefs индекс разблокированного уровня
            idStage = PrefManager.GetIntPref(PrefManager.UnlockStage);//Записать из PlayerPrefs индекс разблокированной ступени
            LoadProgress();//Разблокировать предыдущие уровни
            UnlockNextStage();//Разблокировать новую ступень и уровень
        }
        else
        {
            LoadFirstLevel();//Разблокировать первый уровень
            scroll.SetFocus(transform.GetChild(0));//Выставить вид в скроле на первую ступень
        }
        IsYouUnlockUnrealDif();//Открыть нереальную сложность
        IsYouUnlockChampionDif();//Открыть чемпионскую сложность
    }

	void IsYouUnlockUnrealDif(){
		// Only the first five levels count, so at least five children are needed. Any stage there
		// with neither child 1 nor child 2 of its stars object active ends the check with no
		// unlock.
		for(int i = 0; i < 5; i++){
			ChooseLevelMainButton cubs = transform.GetChild(i).GetComponent<ChooseLevelMainButton>();
			for(int j= 0; j <  cubs.stage.Count; j++){
				if(cubs.stage[j].stars.transform.GetChild(1).gameObject.activeSelf 
					|| cubs.stage[j].stars.transform.GetChild(2).gameObject.activeSelf){
					continue;
				}else{
					return;
				}
			}
		}
		// Both flags must be absent, so the notice and the GPSManager call happen only once per
		// profile.
		if(!PrefManager.HasPref(PrefManager.IsShowUnrealUnlock) && !PrefManager.HasPref(PrefManager.IsUnrealUnlock)){
			PrefManager.SetPref(PrefManager.IsShowUnrealUnlock,1);
			PrefManager.SetPref(PrefManager.IsUnrealUnlock,1);
			unrealUI.SetActive(true);
			GPSManager.UnlockUnrealLevelDifficulty();
		}
	}
    private void IsYouUnlockChampionDif()
    {
        // Champion opens once the saved level index is above 7, that is, from level 8 on.
        if (PrefManager.HasPref(PrefManager.UnlockLevel) && PrefManager.GetIntPref(PrefManager.UnlockLevel) > 7)
        {
            if (!PrefManager.HasPref(PrefManager.IsShowChampionUnlock) && !PrefManager.HasPref(PrefManager.IsChampionUnlock))
            {
                PrefManager.SetPref(PrefManager.IsShowChampionUnlock, 1);
                PrefManager.SetPref(PrefManager.IsChampionUnlock, 1);
                championUI.SetActive(true);
                GPSManager.UnlockChampionLevelDifficulty();
            }
        }
    }
    void LoadFirstLevel()
    {
		transform.GetChild(0).GetComponent<ChooseLevelMainButton>().Unlock();
        transform.GetChild(0).GetComponent<ChooseLevelMainButton>().UnlockStage(0);
        transform.GetChild(0).GetComponent<ChooseLevelMainButton>().stage[0].ActivateCallImage();
    }
    void LoadProgress()
    {
        // Every stage of each earlier level is unlocked, then stages 0 to idStage of the saved
        // level. With idLevel 2 and idStage 0, levels 0 and 1 are fully open and level 2 has only
        // stage 0.
        for (int i = 0; i < idLevel; i++)
        {
            transform.GetChild(i).GetComponent<ChooseLevelMainButton>().Unlock();
            for (int j = 0; j< transform.GetChild(i).GetComponent<ChooseLevelMainButton>().stage.Count; j++)
            {
                transform.GetChild(i).GetComponent<ChooseLevelMainButton>().UnlockStage(j);
            }
        }
        transform.GetChild(idLevel).GetComponent<ChooseLevelMainButton>().Unlock();
        for(int j = 0; j <= idStage; j++)
        {
            transform.GetChild(idLevel).GetComponent<ChooseLevelMainButton>().UnlockStage(j);
        }
    }
    void UnlockNextStage()
    {
        bool callImageExist = false;
        // If the saved level has another stage, that stage is opened, marked and focused;
        // otherwise stage 0 of the next level is. Continuing the example, a two-stage level 2 gets
        // stage 1 opened.
        if (transform.GetChild(idLevel).GetComponent<ChooseLevelMainButton>().stage.Count > idStage + 1)
        {
            transform.GetChild(idLevel).GetComponent<ChooseLevelMainButton>().UnlockStage(idStage + 1);
            transform.GetChild(idLevel).GetComponent<ChooseLevelMainButton>().stage[idStage + 1].ActivateCallImage();
            scroll.SetFocus(transform.GetChild(idLevel));
            callImageExist = true;
        }
        else
        {
            if (transform.childCount > idLevel + 1)
            {
                transform.GetChild(idLevel + 1).GetComponent<ChooseLevelMainButton>().Unlock();
                transform.GetChild(idLevel + 1).GetComponent<ChooseLevelMainButton>().UnlockStage(0);
                transform.GetChild(idLevel + 1).GetComponent<ChooseLevelMainButton>().stage[0].ActivateCallImage();
                scroll.SetFocus(transform.GetChild(idLevel + 1));
                callImageExist = true;
            }
        }
        // Past the last stage of the last level, focus moves to the first level whose bonus has no
        // stored score entry for stage -1, and that bonus shows its callImage. If every bonus has
        // an entry, nothing is focused here.
        if (!callImageExist)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).GetComponent<ChooseLevelMainButton>().stageBonus != null)
                {
                    if (!PrefManager.HasPref(PrefManager.LevelStageScore, i, -1))
                    {
                        scroll.SetFocus(transform.GetChild(i));
                        transform.GetChild(i).GetComponent<ChooseLevelMainButton>().stageBonus.callImage.SetActive(true);
                        break;
                    }
                }
            }
        }
    }
    void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            fps_Controller.Activate(0.1f);
        }
    }
}
