/*
 * Drives a tower's info panel. It has an experience bar filled as experience divided by the
 * maximum, and a star indicator split into bronze, silver and gold tiers of four stars each.
 * SetMaxParametrs must be called before SetCurrentParametrs, because the bar divides by
 * maxExpirience. The star images are rebuilt only when the star count changes, while the bar
 * updates on every call. Open and Close set flags on the Animator of the first child.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerInterfaceController : MonoBehaviour {

    public Image expirienceImage;
    public Image starsBronzeImage;
    public Image starsSilverImage;
    public Image starsGoldImage;

    private int stars;
    private int maxStars;
    private float expirience;
    private float maxExpirience;

    public void SetMaxParametrs (int maxStars, float maxExpirience)
    {
        this.maxStars = maxStars;
        this.maxExpirience = maxExpirience;
    }

    public void SetCurrentParametrs(int stars, float expirience)
    {
        // Stars start at 0, so the first call with a nonzero count builds the indicator.
        if (this.stars != stars)
        {
            this.stars = stars;

            Image currentImage = null;

            starsBronzeImage.gameObject.SetActive(false);
            starsSilverImage.gameObject.SetActive(false);
            starsGoldImage.gameObject.SetActive(false);

            // Tier from the star count: 1-4 give 0 (bronze), 5-8 give 1 (silver) and 9-12 give 2
            // (gold). For example, 6 stars give (6-1)/4 = 1 and a silver fill of (6-4)/4 = 0.5.
            switch ((stars - 1) / 4)
            {
                case 0:
                    currentImage = starsBronzeImage;
                    starsBronzeImage.gameObject.SetActive(true);
                    currentImage.fillAmount = stars / (4f);
                    break;
                case 1:
                    currentImage = starsSilverImage;
                    starsBronzeImage.gameObject.SetActive(false);
                    starsSilverImage.gameObject.SetActive(true);
                    currentImage.fillAmount = (stars - 4) / (4f);
                    break;
                case 2:
                    currentImage = starsGoldImage;
                    starsSilverImage.gameObject.SetActive(false);
                    starsGoldImage.gameObject.SetActive(true);
                    currentImage.fillAmount = (stars - 8) / (4f);
                    break;
            }

            // The z angle shrinks from 180 as the fill grows: a full tier gives 180 - 45 = 135,
            // and a half tier gives 157.5.
            float rotation = 180 - ((90 * currentImage.fillAmount) / 2);

            currentImage.transform.rotation = Quaternion.Euler(0, 0, rotation);
        }

        this.expirience = expirience;

        expirienceImage.fillAmount = expirience / maxExpirience;
    }

    public void Close()
    {
        transform.GetChild(0).GetComponent<Animator>().SetBool("close", true);
    }

    public void Open()
    {
        // Turning the object off and on again restarts the child's Animator before the open flag
        // is set, even when the panel was already showing.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        transform.GetChild(0).GetComponent<Animator>().SetBool("open", true);
    }

    public void OpenNoAnimation()
    {
        gameObject.SetActive(true);
    }
}
