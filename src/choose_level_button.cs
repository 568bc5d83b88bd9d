/*
 * Drives one stage button on the level selection screen. Unlock makes it playable, hides the lock
 * and shows a star for any saved result. Clicking an unlocked button fills the info panel with its
 * name, shows the panel, stores the stage in PreLoadSceneController, updates recordsMenu and moves
 * the highlight here.
 */
using UnityEngine;
using UnityEngine.UI;

public class choose_level_button : MonoBehaviour {
	public GameObject infoLevelMenu;
	public int idStage;
	public bool isUnlock;
	public GameObject lockImage;
	public GameObject callImage;
	public GameObject stars;
	public GameObject isChoose;
	public Text nameLevel;
	public Text myName;
	public RecordsMenuController recordsMenu;
	public int numMaxStars;
	
	public void Unlock()
	{
		isUnlock = true;
		SetStars();
		lockImage.SetActive(false);
	}

	void SetStars()
	{
		if(PrefManager.HasPref(PrefManager.LevelStageScore, GetComponentInParent<ChooseLevelMainButton>().idLevel, idStage))
		{
			// Saved difficulty picks the star child in reverse order: difficulty 0 shows child 2,
			// and difficulty 2 shows child 0.
			int id = 2 - PrefManager.GetIntPref(PrefManager.LevelStageDiff, GetComponentInParent<ChooseLevelMainButton>().idLevel, idStage);
			int numLife = PrefManager.GetIntPref(PrefManager.LevelStageLifes, GetComponentInParent<ChooseLevelMainButton>().idLevel, idStage);
			
			stars.transform.GetChild(id).gameObject.SetActive(true);
			// The fill is lives over numMaxStars, cast to float to avoid integer division: 2 of 3
			// gives about 0.67.
			stars.transform.GetChild(id).GetComponent<Image>().fillAmount = (float)numLife/numMaxStars;
		}
	}
	
	public void ActivateCallImage()
	{
		callImage.SetActive(true);
	}
	
	void SetLevelName()
	{
		nameLevel.text = myName.GetComponent<Text>().text;
		nameLevel.font = myName.GetComponent<Text>().font;
	}
	
	void Choose()
	{
		ChooseLevelMainButton buttonStage = transform.parent.GetComponent<ChooseLevelMainButton>();
		for(int i=0;i<buttonStage.stage.Count;i++)
		{
			buttonStage.stage[i].isChoose.SetActive(false);
		}
		if(buttonStage.stageBonus != null)
		{
			buttonStage.stageBonus.isChoose.SetActive(false);
		}
		isChoose.SetActive(true);
	}
	
	void OnMouseDown()
	{
		if(isUnlock)
		{
			SetLevelName();
			infoLevelMenu.GetComponent<choose_level_menu>().Show();
			PreLoadSceneController.idStage = idStage;
			isChoose.SetActive(true);
			
			recordsMenu.SetValue(GetComponentInParent<ChooseLevelMainButton>().idLevel, idStage);

			// Choose clears the highlight on every sibling stage and on the bonus stage, then sets
			// this one again.
			Choose();
		}
	}
}
