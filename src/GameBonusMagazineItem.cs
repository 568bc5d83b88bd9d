/*
 * A shop entry whose GetSomething grants its SpecialBonusButton's bonus through Add; it does
 * nothing if no bonus is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBonusMagazineItem : MonoBehaviour 
{
	public Text moneyPromoText;
	public Text moneyText;

	public SpecialBonusButton bonus;

	public void GetSomething()
	{
		if (bonus != null)
			bonus.Add ();
	}
}
