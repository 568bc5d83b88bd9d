using UnityEngine;
using UnityEngine.UI;
using System;

public class ArenaUIController : MonoBehaviour {

	private Animator cashAnimator;
	public GameObject arenaButton;
	public static bool ARENAUIOPEN;
	private int days;
	public Text daysText;
	public static bool skip;
	public FadeController fade;
	public GameObject noTouch;

	void Start () {
		cashAnimator = GetComponent<Animator> ();
		// Hidden by default; only the invitation checks below switch it back on.
		gameObject.SetActive (false);

		// Пригласительное
		if (PrefManager.HasPref (PrefManager.UnlockLevel)) {                           //На какой стадии игра
			// The invitation appears from the second war on, or in the first war once UnlockStage
			// is 1.
			if (PrefManager.GetIntPref (PrefManager.UnlockLevel) > 1 ||                //Вторая война          
			   (PrefManager.GetIntPref (PrefManager.UnlockLevel) == 1 &&               //Либо первая война в третьей стадий
				PrefManager.GetIntPref (PrefManager.UnlockStage) == 1 )) {
					// With no saved last visit the invitation is shown at once.
					if(!PrefManager.HasPref(PrefManager.LastDateVisit)) {
							gameObject.SetActive(true);
							ARENAUIOPEN = true;
					}
					else {
							OpenArenaUI();
					}
			}
		} 

		// Дни
		if (PrefManager.HasPref(PrefManager.DaysPlay)) {
			if(PrefManager.GetIntPref(PrefManager.DaysPlay) > 0) {
				daysText.text = PrefManager.GetIntPref(PrefManager.DaysPlay).ToString();
			}
			else {
				daysText.transform.parent.gameObject.SetActive(false);
			}
		}
		else {
			daysText.transform.parent.gameObject.SetActive(false);
		}

		// The arena button only stays visible when the invitation panel was activated.
		if(!gameObject.activeSelf) {
			arenaButton.SetActive(false);
		}

		// An invitation already dismissed today is closed again at once.
		if(PrefManager.HasPref(PrefManager.IsSkipReward) && PrefManager.GetIntPref(PrefManager.IsSkipReward) == 1) {
			Close();
		}
		noTouch.SetActive (false);
	}

	public void PlayArena() {
		PreLoadSceneController.idLevel = -1;
		PrefManager.SetPref (PrefManager.IsArenaLoseToday, 0);
		StartCoroutine (fade.StartSwitch (SceneSwitcher.magazineSceneName));
	}

	private void OpenArenaUI() {
		DateTime now = DateTime.Now;									 //Сейчас
		TimeSpan timeSpan = now - Convert.ToDateTime (PrefManager.GetStringPref (PrefManager.LastDateVisit)); //Разница во времени между входами
		// The day difference uses day of year, so it goes negative across a new year; that case
		// falls back on elapsed hours, under 48 counting as the next day.
		int deltaDay = now.DayOfYear - Convert.ToDateTime (PrefManager.GetStringPref(PrefManager.LastDateVisit)).DayOfYear;          //Разница в днях между входами

            if (deltaDay < 0)
            {						//Время прошло
                // Under 48 hours counts as the next day; 48 hours or more resets the streak.
                if (timeSpan.TotalHours < 48)
                {							//Сутки не пришел
                    PrefManager.SetPref(PrefManager.IsSkipReward, 0);				//Не открывали
                    gameObject.SetActive(true);
                    ARENAUIOPEN = true;
                }
                else if (timeSpan.TotalHours >= 48)
                {									//2 суток или более не пришел
                    PrefManager.SetPref(PrefManager.DaysPlay, 0);				//Обнуляем дни
                    PrefManager.SetPref(PrefManager.IsSkipReward, 0);
                    gameObject.SetActive(true);
                    ARENAUIOPEN = true;
                }
            }
            else if (deltaDay == 1)
            {                                       						//Прошли сутки
                PrefManager.SetPref(PrefManager.IsSkipReward, 0);				//Не открывали
                gameObject.SetActive(true);
                ARENAUIOPEN = true;
            }
            else if (deltaDay > 1)
            {									//2 суток или более не пришел
                PrefManager.SetPref(PrefManager.DaysPlay, 0);				//Обнуляем дни
                PrefManager.SetPref(PrefManager.IsSkipReward, 0);
                gameObject.SetActive(true);
                ARENAUIOPEN = true;
            }
	}

	public void Show() {
		cashAnimator.SetBool ("Show", true);
		ARENAUIOPEN = true;
		noTouch.SetActive (true);
	}

	public void Close() {
		fps_Controller.Activate (0.5f);
		cashAnimator.SetBool ("Show", false);
		ARENAUIOPEN = false;
		// Closing marks the reward as skipped so Start closes the panel on the next load.
		PrefManager.SetPref(PrefManager.IsSkipReward,1);
		noTouch.SetActive (false);
	}
}
