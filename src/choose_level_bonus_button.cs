/*
 * A stage button on the level selection screen. Start unlocks it when the parent level is below
 * UnlockLevel, or equal to it with UnlockStage 1. Unlocking hides the lock and shows a star for
 * the saved result. Clicking an unlocked stage copies its name into the info panel and shows that
 * menu. It also stores idStage for the preload scene, fills the records menu and marks this stage
 * as the only chosen one among its parent's stages.
 */
using UnityEngine;
using UnityEngine.UI;

public class choose_level_bonus_button : MonoBehaviour {
    public int idStage;
    public bool isUnlock;
    public GameObject lockImage;
	public GameObject callImage;
    public GameObject stars;
    public GameObject isChoose;
    public int numMaxStars;

    public choose_level_menu levelMenu;
    public GameObject infoLevelMenu;
    public Text nameLevel;
    public Text myName;

    public RecordsMenuController recordsMenu;

    void Start() {
        if (PrefManager.HasPref(PrefManager.UnlockLevel)) {
            // Example: with UnlockLevel 3, every stage of levels 0–2 unlocks, and level 3 unlocks
            // only when UnlockStage is 1. The check ignores idStage, so all stages of a level
            // unlock together.
            if (PrefManager.GetIntPref(PrefManager.UnlockLevel) > GetComponentInParent<ChooseLevelMainButton>().idLevel) {
                Unlock();
            }
            else if (PrefManager.GetIntPref(PrefManager.UnlockLevel) == GetComponentInParent<ChooseLevelMainButton>().idLevel && PrefManager.GetIntPref(PrefManager.UnlockStage) == 1) {
                Unlock();
            }
        }
    }

    private void Unlock() {
        isUnlock = true;
        SetStars();
        lockImage.SetActive(false);
    }

    private void SetStars() {
        if (PrefManager.HasPref(PrefManager.LevelStageScore,GetComponentInParent<ChooseLevelMainButton>().idLevel,idStage)) {
			// The star child index is 2 minus the difficulty: difficulty 0 uses child 2 and
			// difficulty 2 uses child 0. Other difficulty values pick a missing child.
			int numSwitchStar = 2 - PrefManager.GetIntPref(PrefManager.LevelStageDiff, GetComponentInParent<ChooseLevelMainButton>().idLevel, idStage);
            int numLife = PrefManager.GetIntPref(PrefManager.LevelStageLifes, GetComponentInParent<ChooseLevelMainButton>().idLevel, idStage);
			stars.transform.GetChild (numSwitchStar).gameObject.SetActive (true);
            // The float cast avoids integer division; 10 lives with numMaxStars 20 give a fill of
            // 0.5.
            stars.transform.GetChild(numSwitchStar).GetComponent<Image>().fillAmount = (float) numLife / numMaxStars;
        }
    }

	public void ActivateCallImage()
	{
		callImage.SetActive (true);
	}

    private void Choose() {
        // Needs ChooseLevelMainButton on the direct parent, not just higher up the hierarchy.
        ChooseLevelMainButton levelButtonManager = transform.parent.GetComponent<ChooseLevelMainButton>();
        for (int i = 0; i < levelButtonManager.stage.Count; i++)
            levelButtonManager.stage[i].isChoose.SetActive(false);
        isChoose.SetActive(true);
    }

    private void SetLevelName() {
        nameLevel.text = myName.GetComponent<Text>().text;
        nameLevel.font = myName.GetComponent<Text>().font;
    }

    void OnMouseDown() {
        if (isUnlock) {
            SetLevelName();
            infoLevelMenu.GetComponent<choose_level_menu>().Show();
            PreLoadSceneController.idStage = idStage;
            // Choose below hides every stage marker first and then sets this one again.
            isChoose.SetActive(true);
            recordsMenu.SetValue(GetComponentInParent<ChooseLevelMainButton>().idLevel, idStage);
            Choose();
        }
    }
}
