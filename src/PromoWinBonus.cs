using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Hides the ad-bonus button whenever it is enabled if no ad is ready or the after-ads-crash flag
/// is saved.
/// </summary>
public class PromoWinBonus : MonoBehaviour {

	//MonoBehavour метод
	void OnEnable()
	{
		//если видео не загружено
		//то деактивируем кнопку
		if(!Advertisement.IsReady() || PrefManager.HasPref(PrefManager.IsAfterAdsCrash))
		{
			// The check runs again each time the button is re-enabled.
			gameObject.SetActive(false);
		}
	}
}
