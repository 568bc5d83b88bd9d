/*
 * Drives one tab button in the shop's category row. When opened, the tab lights up, shows its
 * tower magazine or ability bonus panel, and dims every sibling button. Init uses the saved
 * experience level to decide whether the tab is locked, and records the highest unlocked magazine
 * id. Each frame, Update copies the "new" markers of the linked magazine's elements onto this tab.
 * OpenMagazine hides every tower magazine and the ability panel before showing the panels linked
 * to this button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MagazineChooseButtonController : MonoBehaviour {

    public GameObject onGameObject;
    public GameObject offGameObject;
	public GameObject deactiveGameObject;
	public GameObject imageGameObject;
    public List<SubMagazineController> towerMagazines;
    public SubMagazineAbilityBonuses abilityMagazine;
	public SubMagazineController magazineOffThisButton;
	public SubMagazineAbilityBonuses magazineAbilityOffThisButton;
	public BuyButtonController buyButton;
	public GameObject newSign;

	void Update()
	{
		// The tab's marker ends up on if any element marker is active, because the first active
		// one sets it and breaks out. Otherwise each inactive marker turns it off. If every
		// element has a null marker, the tab's marker is left unchanged.
		if (magazineOffThisButton != null) {
			for (int i = 0; i < magazineOffThisButton.magazineElement.Count; ++i) {
				if (magazineOffThisButton.magazineElement [i].newSign != null) {
					if (magazineOffThisButton.magazineElement [i].newSign.activeSelf) {
						if (newSign != null) {
							newSign.SetActive (true);
							break;
						}
					} else {
						if (newSign != null) {
							newSign.SetActive (false);
						}
					}
				}
			}
		}
	}

	public void Init()
	{
		if (magazineOffThisButton != null) {
			// The tab is locked when the saved level is below the experience needed by the
			// magazine's first element; for example, level 4 against a requirement of 6 shows the
			// locked overlay. A locked tab for the first tower magazine still shows its highlight.
			if (PrefManager.GetIntPref (PrefManager.MagazineExpirienceLevel) < magazineOffThisButton.magazineElement [0].GetExpirience ()) {
				deactiveGameObject.SetActive (true);
				imageGameObject.SetActive (false);
				offGameObject.SetActive (false);
				if (magazineOffThisButton == towerMagazines [0]) {
					onGameObject.SetActive (true);
				} else {
					onGameObject.SetActive (false);
				}
			} else {
				if (PrefManager.HasPref (PrefManager.UnlockTowerID)) {
					if (magazineOffThisButton.idMagazine == 7) {
						// atom unlocked
						GPSManager.OpenAtom();
					}
					// Only an id higher than the stored one is saved and revealed; for a lower or
					// equal id the visuals are left as they are.
					if (PrefManager.GetIntPref (PrefManager.UnlockTowerID) < magazineOffThisButton.idMagazine) {
						PrefManager.SetPref (PrefManager.UnlockTowerID, magazineOffThisButton.idMagazine);
						deactiveGameObject.SetActive (false);
						imageGameObject.SetActive (true);
						offGameObject.SetActive (true);
					}
				} else {
					PrefManager.SetPref (PrefManager.UnlockTowerID, magazineOffThisButton.idMagazine);
					deactiveGameObject.SetActive (false);
					imageGameObject.SetActive (true);
					offGameObject.SetActive (true);
				}
			}
		}
	}


    private void OpenSubMagazineLight()
    {
        // Loops over every child of the parent, this button included, so every sibling must carry
        // this component. Locked siblings keep their look through CloseSubMagazineLight.
        for (int i = 0; i < transform.parent.childCount; ++i)
        {
            transform.parent.GetChild(i).GetComponent<MagazineChooseButtonController>().CloseSubMagazineLight();   
        }
        onGameObject.SetActive(true);
        offGameObject.SetActive(false);
    }

    private void CloseSubMagazineLight()
    {
		// When the locked overlay is visible the tab is left unchanged, so a locked tab never
		// switches to the off look.
		if (deactiveGameObject != null) {
			if (!deactiveGameObject.activeSelf) {
				onGameObject.SetActive (false);
				offGameObject.SetActive (true);
			}
		} else {
			onGameObject.SetActive(false);
			offGameObject.SetActive(true);
		}
    }

	public void OpenMagazine()
    {
        OpenSubMagazineLight();
        foreach (SubMagazineController magazine in towerMagazines)
        {
            magazine.gameObject.SetActive(false);   
        }
        if (abilityMagazine != null)
        {
            abilityMagazine.gameObject.SetActive(false);
        }

		if (magazineOffThisButton != null) {
			if (abilityMagazine != null) {
				abilityMagazine.gameObject.SetActive (false);
			}
			magazineOffThisButton.gameObject.SetActive (true);
		}
		if (magazineAbilityOffThisButton != null) {
			magazineAbilityOffThisButton.gameObject.SetActive (true);
		}
    }
}
