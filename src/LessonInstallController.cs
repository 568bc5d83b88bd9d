/*
 * Runs the first-level placement lesson only when neither the UnlockLevel nor the
 * AutoSaveStageDifficult pref exists. While it is enabled, it locks towers through level_loader
 * and raises ISLESSONSHOWNOW. Start fits the panel to the screen aspect. Each frame it calls
 * road.StartLine and hides the hand while a placement cursor is active.
 */
using UnityEngine;

public class LessonInstallController : MonoBehaviour
{
    public static bool ISLESSONSHOWNOW = false;

    public Camera interfaceCamera;
    public RectTransform hand;
    public road_controller road;
    public level_loader loader;


    void OnEnable()
    {
        if (!PrefManager.HasPref(PrefManager.UnlockLevel) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult))
        {
            loader.CloseTowers(false);
        }

        ISLESSONSHOWNOW = true;
    }

    void OnDisable()
    {
        if (!PrefManager.HasPref(PrefManager.UnlockLevel) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult))
        {
            // On leaving the lesson, towers stay closed until the IsEndShowAdviceGameScene pref
            // exists; after that they open.
            if (!PrefManager.HasPref(PrefManager.IsEndShowAdviceGameScene))
            {
                loader.CloseTowers(true);
            }
            else
            {
                loader.OpenTowers();
            }
        }

        ISLESSONSHOWNOW = false;
    }


    void Start()
    {
        if (!PrefManager.HasPref(PrefManager.UnlockLevel) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult))
        {
            // The multiplier scales the panel's height and the hand relative to a 1.777 aspect.
            // Example: aspect 1.333 gives 1.333, so a 600 height becomes 800 and the anchored y
            // drops by 0.5 × 200 = 100.
            float multipler = 1.777f / interfaceCamera.aspect;
            Vector2 size = GetComponent<RectTransform>().sizeDelta;
            GetComponent<RectTransform>().anchoredPosition -=
                new Vector2(0, 0.5f * (size.y * multipler - size.y));
            GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, size.y * multipler);
            hand.localScale = new Vector3(multipler, multipler, 1);
        }
        else
        {
            // OnEnable has already raised ISLESSONSHOWNOW by this point; deactivating here runs
            // OnDisable, which clears it again.
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        road.StartLine();

        if (GunIcoController2_0.isSomeIcoActive)
        {
            hand.gameObject.SetActive(false);
        }
        else
        {
            hand.gameObject.SetActive(true);
        }
    }
}
