using UnityEngine;
using UnityEngine.UI;

public class RecordsMenuController : MonoBehaviour {

	//ссылки на компоненты
	public Text points;
	/// <summary>
	/// Shows the saved score and lives for a level stage, or "-" when there is none.
	/// </summary>
	public Text lifes;

	//устанавливаем компоненты в зависимости от
	//существования данных по уровню
	public void SetValue(int idLevel, int idStage)
	{
		//если уже проходился данный уровень
		if(PrefManager.HasPref(PrefManager.LevelStageScore, idLevel, idStage))
		{
			// Only the score key is checked, and the lives value is read on the assumption that it
			// was saved together with the score.
			points.text = PrefManager.GetIntPref(PrefManager.LevelStageScore, idLevel, idStage).ToString();
			lifes.text = PrefManager.GetIntPref(PrefManager.LevelStageLifes, idLevel, idStage).ToString();
		//если не проходился
		}else
		{
			// A stage that has not been played shows dashes instead of 0.
			points.text = "-";
			lifes.text = "-";
		}
	}
}
