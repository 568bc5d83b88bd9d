/*
 * Runs one level button on the level-choice screen. A click on an unlocked button, while the rate
 * panel is closed, stores its level in PreLoadSceneController.idLevel, closes the sibling buttons
 * and opens its own stage row through the Animator "Show" flag. Opening a hidden button also picks
 * a default stage for the whole row and writes it to PreLoadSceneController.idStage, with -1
 * meaning the bonus stage. Stage colliders are on only while the button is shown, and a click on
 * empty space closes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChooseLevelMainButton : MonoBehaviour {

    /// <summary>
    /// Set only by Unlock; until then, clicks on this button are ignored.
    /// </summary>
    private bool isUnlock;
    public int idLevel;
    public Camera cam;
    /// <summary>
    /// Tracks the shown state so that the Activate calls in Show and Close fire only on a real
    /// change.
    /// </summary>
    private bool isShow;
    /// <summary>
    /// Starts true so Update skips one frame. Show sets it again so the click that opened the
    /// button is not treated as an outside click.
    /// </summary>
    private bool firstTouch = true;
    public choose_level_menu menu;
    public List<choose_level_button> stage;
    public GameObject lockImage;
    public choose_level_bonus_button stageBonus;

    public void Unlock()
    {
        isUnlock = true;
        lockImage.SetActive(false);
    }
    public void UnlockStage(int idStage)
    {
        stage[idStage].Unlock();
    }

    void OnMouseDown()
    {
        if (isUnlock && !PanelRateController.RATEOPEN)
        {
            PreLoadSceneController.idLevel = idLevel;
            CloseOtherMainButtons();
            // The shared menu is closed only when this button was hidden, so a click on a button
            // that is already open leaves the menu as it is.
            if (!isShow)
            {
                menu.Close();
            }
            Show();
        }
    }

    private void Show()
    {
        if (!isShow)
        {
            fps_Controller.Activate(1.2f);
        }
        isShow = true;
        // Must run before the Animator flag is set true below, because CloseIsChoose picks a
        // default stage only while that flag is still false.
        CloseIsChoose();
        GetComponent<Animator>().SetBool("Show", true);
        for (int i = 0; i < stage.Count; i++)
        {
            stage[i].GetComponent<CircleCollider2D>().enabled = true;
        }
        if (stageBonus != null)
        {
            stageBonus.GetComponent<CircleCollider2D>().enabled = true;
        }
        firstTouch = true;
    }
    void CloseIsChoose()
    {
        // Runs only on a hidden-to-shown change. Every sibling under the parent must carry this
        // component.
        if (!GetComponent<Animator>().GetBool("Show"))
        {
            for (int i = 0; i < transform.parent.childCount; i++)
            {
                ChooseLevelMainButton cubs = transform.parent.GetChild(i).GetComponent<ChooseLevelMainButton>();
                for (int j = 0; j < cubs.stage.Count; j++)
                {
                    cubs.stage[j].isChoose.SetActive(false);
                }
                if (cubs.stageBonus != null)
                {
                    cubs.stageBonus.isChoose.SetActive(false);
                }
            }
            if (stageBonus != null)
            {
                // An unlocked bonus stage wins over the ordinary stages and is stored as stage -1.
                if (stageBonus.isUnlock)
                {
                    stageBonus.isChoose.SetActive(true);
                    PreLoadSceneController.idStage = -1;
                }
                else
                {
                    // Picks the highest-index unlocked stage, or 0 if none is unlocked; for stages
                    // unlocked, unlocked, locked it picks 1.
                    int lastActiveStage = 0;
                    for (int i = 0; i < stage.Count; i++)
                    {
                        if (stage[i].isUnlock)
                        {
                            lastActiveStage = i;
                        }
                    }
                    stage[lastActiveStage].isChoose.SetActive(true);
                    PreLoadSceneController.idStage = lastActiveStage;
                }
            }
            else
            {
                int lastActiveStage = 0;
                for (int i = 0; i < stage.Count; i++)
                {
                    if (stage[i].isUnlock)
                    {
                        lastActiveStage = i;
                    }
                }
                stage[lastActiveStage].isChoose.SetActive(true);
                PreLoadSceneController.idStage = lastActiveStage;
            }
        }
    }
    public void Close()
    {
        if (isShow)
        {
            fps_Controller.Activate(1.2f);
        }
        GetComponent<Animator>().SetBool("Show", false);
        for (int i = 0; i < stage.Count; i++)
        {
            stage[i].GetComponent<CircleCollider2D>().enabled = false;
        }
        if (stageBonus != null)
        {
            stageBonus.GetComponent<CircleCollider2D>().enabled = false;
        }
        isShow = false;
    }
    private void CloseOtherMainButtons()
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i) != transform)
            {
                ChooseLevelMainButton cubs = transform.parent.GetChild(i).GetComponent<ChooseLevelMainButton>();
                cubs.Close();
            }
        }
    }

    private void Update()
    {
        if (firstTouch)
        {
            firstTouch = false;
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A zero-length ray tests only the colliders under the pointer. When none is hit,
                // Close runs even if this button is already hidden, and isShow then keeps Activate
                // from firing.
                if (Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).collider == null)
                {
                    Close();
                }
            }
        }
    }
}
