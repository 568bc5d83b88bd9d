/*
 * Keeps a five-way difficulty choice in sync between GameParametrs.DIFFICULT, the stored Difficult
 * preference and pairs of images. Each level has a plain image and a _ch image, and the selected
 * level shows its _ch image. Start loads the stored code, falling back to 1. Each press handler
 * sets one code, swaps every pair, stores the code and resets the GreatEqualizer preference. The
 * codes are 2 easy, 1 norm, 0 hard, -1 unreal and -2 champion.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultMenu : MonoBehaviour {
	/// <summary>
	/// The unreal and champion images may be left unassigned. Every use of them is guarded by a
	/// null check on the plain image, which also covers its _ch image.
	/// </summary>
	public Image easy;
	public Image norm;
	public Image hard;
	public Image unreal;
    public Image champion;
	public Image easy_ch;
	public Image norm_ch;
	public Image hard_ch;
	public Image unreal_ch;
    public Image champion_ch;
	// Use this for initialization
	void Start () {
		if(PrefManager.HasPref(PrefManager.Difficult)){
			GameParametrs.DIFFICULT = PrefManager.GetIntPref(PrefManager.Difficult);
		}else{
			GameParametrs.DIFFICULT = 1;// 1 - Norm
		}

		// Start switches only the one pair that matches the stored code; the other pairs keep the
		// state they start in. A stored -1 or -2 on a menu without those images leaves no _ch
		// image shown.
		if(champion != null && GameParametrs.DIFFICULT == -2){
            champion_ch.gameObject.SetActive(true);
            champion.gameObject.SetActive(false);
        }
        if(unreal != null && GameParametrs.DIFFICULT == -1){
			unreal_ch.gameObject.SetActive(true);
			unreal.gameObject.SetActive(false);
		}if(GameParametrs.DIFFICULT == 0){
			hard_ch.gameObject.SetActive(true);
			hard.gameObject.SetActive(false);
		}if(GameParametrs.DIFFICULT == 1){
			norm_ch.gameObject.SetActive(true);
			norm.gameObject.SetActive(false);
		}if(GameParametrs.DIFFICULT == 2){
			easy_ch.gameObject.SetActive(true);
			easy.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Every handler follows the same pattern. It shows its own _ch image, shows the plain image of
	/// every other level, then writes the code to preferences so the next Start restores it.
	/// </summary>
	public void onEasyPress(){
		GameParametrs.DIFFICULT = 2; // Easy
		easy_ch.gameObject.SetActive(true);
		easy.gameObject.SetActive(false);
		norm_ch.gameObject.SetActive(false);
		norm.gameObject.SetActive(true);
		hard_ch.gameObject.SetActive(false);
		hard.gameObject.SetActive(true);
		if(unreal != null){
			unreal_ch.gameObject.SetActive(false);
			unreal.gameObject.SetActive(true);
		}
        if (champion != null)
        {
            champion_ch.gameObject.SetActive(false);
            champion.gameObject.SetActive(true);
        }
        PrefManager.SetPref(PrefManager.Difficult, 2);
		// Any press resets this float to 0, even one that picks the current difficulty again.
		PrefManager.SetPref(PrefManager.GreatEqualizer,0.0f);
	}
	public void onNormPress(){
		GameParametrs.DIFFICULT = 1; // Norm
		easy_ch.gameObject.SetActive(false);
		easy.gameObject.SetActive(true);
		norm_ch.gameObject.SetActive(true);
		norm.gameObject.SetActive(false);
		hard_ch.gameObject.SetActive(false);
		hard.gameObject.SetActive(true);
		if(unreal != null){
			unreal_ch.gameObject.SetActive(false);
			unreal.gameObject.SetActive(true);
		}
        if (champion != null)
        {
            champion_ch.gameObject.SetActive(false);
            champion.gameObject.SetActive(true);
        }
        PrefManager.SetPref(PrefManager.Difficult, 1);
		PrefManager.SetPref(PrefManager.GreatEqualizer,0.0f);
	}
	public void onHardPress(){
		GameParametrs.DIFFICULT = 0; // Hard
		easy_ch.gameObject.SetActive(false);
		easy.gameObject.SetActive(true);
		norm_ch.gameObject.SetActive(false);
		norm.gameObject.SetActive(true);
		hard_ch.gameObject.SetActive(true);
		hard.gameObject.SetActive(false);
		if(unreal != null){
			unreal_ch.gameObject.SetActive(false);
			unreal.gameObject.SetActive(true);
		}
        if (champion != null)
        {
            champion_ch.gameObject.SetActive(false);
            champion.gameObject.SetActive(true);
        }
        PrefManager.SetPref(PrefManager.Difficult, 0);
		PrefManager.SetPref(PrefManager.GreatEqualizer,0.0f);
	}
	public void onUnrealPress(){
		GameParametrs.DIFFICULT = -1; // Unreal
		easy_ch.gameObject.SetActive(false);
		easy.gameObject.SetActive(true);
		norm_ch.gameObject.SetActive(false);
		norm.gameObject.SetActive(true);
		hard_ch.gameObject.SetActive(false);
		hard.gameObject.SetActive(true);
		if(unreal != null){
			unreal_ch.gameObject.SetActive(true);
			unreal.gameObject.SetActive(false);
		}
        if (champion != null)
        {
            champion_ch.gameObject.SetActive(false);
            champion.gameObject.SetActive(true);
        }
        PrefManager.SetPref(PrefManager.Difficult, -1);
		PrefManager.SetPref(PrefManager.GreatEqualizer,0.0f);
	}
    public void onChampionPress()
    {
        GameParametrs.DIFFICULT = -2; // Champion
        easy_ch.gameObject.SetActive(false);
        easy.gameObject.SetActive(true);
        norm_ch.gameObject.SetActive(false);
        norm.gameObject.SetActive(true);
        hard_ch.gameObject.SetActive(false);
        hard.gameObject.SetActive(true);
        if (unreal != null)
        {
            unreal_ch.gameObject.SetActive(false);
            unreal.gameObject.SetActive(true);
        }
        if (champion != null)
        {
            champion_ch.gameObject.SetActive(true);
            champion.gameObject.SetActive(false);
        }
        PrefManager.SetPref(PrefManager.Difficult, -2);
        PrefManager.SetPref(PrefManager.GreatEqualizer, 0.0f);
    }
}
