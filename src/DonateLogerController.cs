/*
 * UpdateAndCall stores a product id and shows the panel; ComplitePurchase applies that product's
 * reward and hides the panel. Ids 0, 1, 2 and 5 add 2000, 1200, 600 and 10000 to the stored
 * MagazineMoney and refresh the shop's money display. Id 3 sets NoAD and hides the no-ad button,
 * and id 4 sets IsUnrealUnlock and hides its button. Any other id only hides the panel.
 */
using UnityEngine;

public class DonateLogerController : MonoBehaviour {

    private int idProduct;
    public GameObject noAdButton;
    public GameObject unrealButton;

	public void UpdateAndCall(int id)
    {
        idProduct = id;
        gameObject.SetActive(true);
    }

    public void ComplitePurchase()
    {
        if (idProduct == 5)
        {
            // Reads the stored money, writes back the sum, then refreshes the display so it shows
            // the new total.
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 10000);
            MagazineController.RefrashMoneyAfterAD();
        }
        if (idProduct == 0)
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 2000);
            MagazineController.RefrashMoneyAfterAD();
        }
        if (idProduct == 1)
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 1200);
            MagazineController.RefrashMoneyAfterAD();
        }
        if (idProduct == 2)
        {
            PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 600);
            MagazineController.RefrashMoneyAfterAD();
        }
        if (idProduct == 3)
        {
            PrefManager.SetPref(PrefManager.NoAD, 1);
            noAdButton.SetActive(false);
        }
        if (idProduct == 4)
        {
            PrefManager.SetPref(PrefManager.IsUnrealUnlock, 1);
            unrealButton.SetActive(false);
        }
            
        gameObject.SetActive(false);
    }
}
