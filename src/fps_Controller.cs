/*
 * A static frame-rate manager. Activate keeps NORMALFPS for the given number of seconds plus 0.3;
 * Update counts that time down and then drops to SAVEFPS, but only while SAVEFPS is above 0. Every
 * frame-rate change also rescales Time.fixedDeltaTime and Time.maximumDeltaTime against the new
 * rate. StartParametrs takes the game target from the IsUnlockFPS pref. Start runs it in menu mode
 * and keeps the object across scene loads.
 */
using UnityEngine;

public class fps_Controller : MonoBehaviour
{

    private static int SAVEMINFPS = 20;
    private static int MINFPS = 25;
    /// <summary>
    /// FadeController overwrites this per scene through SetSaveFps; 0 or below disables the idle
    /// drop in Update.
    /// </summary>
    private static int SAVEFPS = 10;

    public static int NORMALFPS = 60;
    public static int SAVENORMALFPS = 54;

    private static float TIME;
    private static bool SAVE;
    private static int TARGETFPS;


    // Use this for initialization
    void Start()
    {
        StartParametrs(true);
        DontDestroyOnLoad(gameObject);
    }

    public static void SetTargetFps(int fps)
    {
        TARGETFPS = fps;
    }

    public static void SetSaveFps(int fps)
    {
        SAVEFPS = fps;
    }

    public static void SetGameSaveFps(int fps)
    {
        SetTargetFps(fps);
        Application.targetFrameRate = fps;
        Time.fixedDeltaTime = 1f / (GetTargetFPS() * Time.timeScale);
        // Example: with a target of 54, MINFPS 25 and timeScale 1, this gives 1/25 * 60/54, about
        // 0.044.
        Time.maximumDeltaTime = 1f / (MINFPS * Time.timeScale) * (60f / GetTargetFPS());
    }

    public static void StartParametrs(bool isMenu)
    {
        if (PrefManager.HasPref(PrefManager.IsUnlockFPS))
        {
            if (PrefManager.GetIntPref(PrefManager.IsUnlockFPS) == 0)
            {
                SetTargetFps(SAVENORMALFPS);
            }

            else
            {
                SetTargetFps(NORMALFPS);
            }
        }
        else
        {
            // On first run the pref is stored as 1, which selects NORMALFPS.
            PrefManager.SetPref(PrefManager.IsUnlockFPS, 1);
            SetTargetFps(NORMALFPS);
        }

        if (!isMenu)
        {
            Application.targetFrameRate = TARGETFPS;
            Time.fixedDeltaTime = 1f / (GetTargetFPS() * Time.timeScale);
            Time.maximumDeltaTime = 1f / (MINFPS * Time.timeScale) * (60f / GetTargetFPS());
        }
        else
        {
            // Menu mode uses NORMALFPS regardless of the stored target.
            Application.targetFrameRate = NORMALFPS;
            Time.fixedDeltaTime = 1f / (NORMALFPS * Time.timeScale);
            Time.maximumDeltaTime = 1f / (MINFPS * Time.timeScale);
        }
    }

    public static void Activate(float time)
    {
        // A time of zero changes nothing, not even SAVE.
        if (time != 0f)
        {
            // The window only ever grows: with TIME at 2, Activate(1) gives 1.3 and the rate is
            // not touched. SAVE is still cleared, which restarts the countdown in Update.
            time += 0.3f;
            if (time > TIME)
            {
                TIME = time;
                Application.targetFrameRate = NORMALFPS;

                Time.fixedDeltaTime = 1f / (NORMALFPS * Time.timeScale);
                Time.maximumDeltaTime = 1f / (MINFPS * Time.timeScale);
            }
            SAVE = false;
        }
    }

    private static void SetSave()
    {
        SAVE = true;
        Application.targetFrameRate = SAVEFPS;

        // NORMALFPS/SAVEFPS is integer division. With SAVEFPS 10, fixedDeltaTime is 0.1 * 6 = 0.6
        // and maximumDeltaTime is 0.2 * 6 = 1.2.
        Time.fixedDeltaTime = (1f /(SAVEFPS * Time.timeScale))*(NORMALFPS/SAVEFPS);
        Time.maximumDeltaTime = (1f / (SAVEFPS * 0.5f * Time.timeScale)) * (NORMALFPS / SAVEFPS);
    }

    public static void SetGameMenuSpecial()
    {
        int fps = 40;
        Application.targetFrameRate = fps;
        // Here 60/40 is 1 in integer division, so fixedDeltaTime is 0.025 and maximumDeltaTime is
        // 0.05.
        Time.fixedDeltaTime = (1f /(fps * Time.timeScale))*(NORMALFPS/fps);
        Time.maximumDeltaTime = (1f / (fps * 0.5f * Time.timeScale)) * (NORMALFPS / fps);
    }

    public static int GetTargetFPS()
    {
        // Falls back to 60 when the target is 60 or -1, or when the engine's target frame rate is
        // -1.
        if (TARGETFPS == 60 || TARGETFPS == -1 || Application.targetFrameRate == -1)
        {
            return 60;
        }
        else
        {
            return TARGETFPS;
        }
    }

    public static int GetMinFPS()
    {
        return MINFPS;
    }

    public static int GetSaveMinFPS()
    {
        return SAVEMINFPS;
    }

    public static int GetNormalFPS()
    {
        return NORMALFPS;
    }

    // Update is called once per frame
    void Update()
    {
        // Once SetSave has run, this stops until Activate clears SAVE.
        if (SAVEFPS > 0 && !SAVE)
        {
            if (TIME > 0f)
            {
                TIME -= Time.deltaTime;
            }
            else
            {
                SetSave();
            }
        }
    }
}
