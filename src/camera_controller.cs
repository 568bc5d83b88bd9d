/*
 * Drives the level's orthographic main camera: one-finger drag pans and two-finger pinch zooms,
 * with the view clamped inside the level background sprite. Start derives the largest zoom from
 * the background and screen aspect, sets the time scale and, outside test runs, the frame-rate
 * baseline. While isCanChange allows input, each Update zooms, pans and runs LagController, which
 * watches frame times and steps the saved target fps by 5 through SetLagTimes.
 */
using UnityEngine;

public class camera_controller : MonoBehaviour
{
    private Transform cashTransform;
    private Camera currentCamera;
    public float ortoCurrent;
    public float ortoSizeMin;
    private float speedZoom = 60;
    private int speedMove;
    private Transform gun_ico, aim_air_ico, aim_bomb_help_ico;
    /// <summary>
    /// Pan limits for the camera centre: half the background size minus half the visible area,
    /// recomputed whenever the orthographic size changes.
    /// </summary>
    private float maxXleft, maxXright, maxYleft, maxYright, ortoSizeMax;
    private Vector3 dragOrigin, zoomTo;
    private float curWidthToNormal;
    private bool isPress;
    private SpriteRenderer level;
    private float aspectRatio;

    private float maxTimeToLag, currentTimeToLag;
    private int startFps, currentFps;
    private float minFPStoLagDeltaTimeScale1, minFPStoLagDeltaTimeScale2;

    void Start()
    {
        GameParametrs.ISPLAY = true;
        currentCamera = Camera.main;
        cashTransform = transform;
        level = GameObject.Find("level").transform.Find("bg").GetComponent<SpriteRenderer>();
        aspectRatio = ((float)Screen.width / Screen.height);
        // A background proportionally wider than the screen is limited by height, otherwise by
        // width: a 20×10 background on a 16:9 screen (ratio 1.78) gives ortoSizeMax = 5, while a
        // 16×12 one gives (16/2)/1.78 ≈ 4.5.
        if ((level.bounds.size.x / level.bounds.size.y) >= aspectRatio)
        {
            ortoSizeMax = level.bounds.size.y / 2f;
        }
        else
        {
            ortoSizeMax = (level.bounds.size.x / 2f) / aspectRatio;
        }
        currentCamera.orthographicSize = ortoCurrent;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        gun_ico = GameObject.Find("gun_ico").transform;
        aim_air_ico = GameObject.Find("aim_air_ico").transform;
        aim_bomb_help_ico = GameObject.Find("aim_bomb_help_ico").transform;
        speedMove = 3600;
        curWidthToNormal = 1280f / Screen.width;
        zoomTo = Vector3.zero;
        // With a 20-wide background, size 4 and aspect 1.78, maxXright = 10 − 7.1 = 2.9, so the
        // centre may move within ±2.9 units.
        maxXright = level.bounds.size.x / 2f - currentCamera.orthographicSize * aspectRatio;
        maxXleft = -maxXright;
        maxYright = level.bounds.size.y / 2f - currentCamera.orthographicSize;
        maxYleft = -maxYright;
        Vector3 endPos_1 = cashTransform.position;
        endPos_1.x = Mathf.Clamp(endPos_1.x, maxXleft, maxXright);
        cashTransform.position = endPos_1;
        Vector3 endPos_2 = cashTransform.position;
        endPos_2.y = Mathf.Clamp(endPos_2.y, maxYleft, maxYright);
        cashTransform.position = endPos_2;

        SetTimeScale(1f);

        fps_Controller.StartParametrs(false);
        if(!level_loader.isTest)
        {
            SetLagTimes(0);
        }
        
    }

    void SetLagTimes(int deltaFps)
    {
        // An argument of 0 resets the baseline to the target fps minus 5. Other calls step it by
        // ±5, capped at startFps + 5.
        if (deltaFps == 0)
        {
            startFps = fps_Controller.GetTargetFPS() - 5;
            currentFps = startFps;
        }
        currentFps = Mathf.Min(currentFps + deltaFps, startFps + 5);
        if (currentFps <= startFps + 5)
        {
            currentFps = Mathf.Clamp(currentFps, fps_Controller.GetMinFPS(), startFps + 5);
            int tempCurrentFpc = startFps;
            tempCurrentFpc = currentFps - 5;
            tempCurrentFpc = Mathf.Clamp(tempCurrentFpc, fps_Controller.GetSaveMinFPS(), startFps + 5);
            // Frame-time threshold at normal speed: the frame budget at 5 fps below the current
            // target, scaled by GetNormalFPS() / currentFps; a longer frame counts as lag.
            minFPStoLagDeltaTimeScale1 = 1f / tempCurrentFpc * (fps_Controller.GetNormalFPS() / currentFps);

            // At double speed the allowed rate sits 8 below the target instead of 5, which gives a
            // longer permitted frame time.
            tempCurrentFpc = currentFps - 8;
            tempCurrentFpc = Mathf.Clamp(tempCurrentFpc, fps_Controller.GetSaveMinFPS(), startFps + 5);
            minFPStoLagDeltaTimeScale2 = 1f / tempCurrentFpc * (fps_Controller.GetNormalFPS() / currentFps);

            maxTimeToLag = 10f;
            currentTimeToLag = maxTimeToLag / 2f;
            fps_Controller.SetGameSaveFps(currentFps);
        }
    }

    void LagController()
    {
        if (Time.timeScale == 1f)
        {
            if (Time.deltaTime > minFPStoLagDeltaTimeScale1)
            {
                // Slow frames push the accumulator up four times faster than smooth frames pull it
                // down: starting from the midpoint 5, about 1.25 s of lagging frames passes 10 and
                // lowers the target by 5, while 5 s of smooth frames reaches 0 and raises it by 5.
                currentTimeToLag += Time.deltaTime * 4f;
                if (currentTimeToLag > maxTimeToLag)
                {
                    SetLagTimes(-5);
                }
            }
            else
            {
                currentTimeToLag -= Time.deltaTime;
                if (currentTimeToLag < 0)
                {
                    SetLagTimes(5);
                }
            }
        }
        else if (Time.timeScale == 2f)
        {
            // At double speed the test uses unscaledDeltaTime because deltaTime is doubled, but
            // the accumulator still changes by the scaled deltaTime and so moves twice as fast.
            if (Time.unscaledDeltaTime > minFPStoLagDeltaTimeScale2)
            {
                currentTimeToLag += Time.deltaTime * 4f;
                if (currentTimeToLag > maxTimeToLag)
                {
                    SetLagTimes(-5);
                }
            }
            else
            {
                currentTimeToLag -= Time.deltaTime;
                if (currentTimeToLag < 0)
                {
                    SetLagTimes(5);
                }
            }
        }
    }

    public static void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
        if (timeScale == 0f)
        {
            // With a nonzero scale, fixedDeltaTime = 1/(target·scale)·(60/target): target 60 at
            // scale 2 steps physics every 1/120 s, and target 30 at scale 1 gives (1/30)·2 = 1/15
            // s. At scale 0 the scale is left out, which avoids a division by zero.
            Time.fixedDeltaTime = 1f / fps_Controller.GetTargetFPS() * (60f / fps_Controller.GetTargetFPS());
            Time.maximumDeltaTime = 1f / fps_Controller.GetMinFPS() * (60f / fps_Controller.GetTargetFPS());
        }
        else
        {
            Time.fixedDeltaTime = 1f / (fps_Controller.GetTargetFPS() * timeScale) * (60f / fps_Controller.GetTargetFPS());
            Time.maximumDeltaTime = 1f / (fps_Controller.GetMinFPS() * timeScale) * (60f / fps_Controller.GetTargetFPS());
        }
    }

    void Update()
    {
        if (isCanChange())
        {
            zoomCamera();
            moveCamera();
            if (!level_loader.isTest)
            {
                LagController();
            }
        }
    }

    void zoomCamera()
    {
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            // Previous positions come from subtracting each touch's deltaPosition; zoom is
            // positive when the fingers move closer, which enlarges orthographicSize and shows
            // more of the level.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;
            float zoom = prevMagnitude - currentMagnitude;
            if (zoomTo == Vector3.zero)
            {
                zoomTo = currentCamera.ScreenToWorldPoint(Input.mousePosition);
            }
            
            if (touchOne.phase == TouchPhase.Moved || touchZero.phase == TouchPhase.Moved)
            {
                // Unless already at the minimum size, the camera shifts so the world point stored
                // in zoomTo when the pinch began returns under the pointer, moving at most
                // speedMove·deltaTime per frame.
                if (currentCamera.orthographicSize != ortoSizeMin)
                {
                    cashTransform.position = Vector3.MoveTowards(cashTransform.position, -currentCamera.ScreenToWorldPoint(Input.mousePosition) + cashTransform.position + zoomTo, speedMove * Time.deltaTime);
                }
            }
            

            // With curWidthToNormal 1 and speedZoom 60, a 10-pixel pinch-in during a 1/60 s frame
            // adds 10 to the size before it is clamped to ortoSizeMin..ortoSizeMax.
            currentCamera.orthographicSize += curWidthToNormal * zoom * speedZoom * Time.deltaTime;
            currentCamera.orthographicSize = Mathf.Max(currentCamera.orthographicSize, ortoSizeMin);
            currentCamera.orthographicSize = Mathf.Min(currentCamera.orthographicSize, ortoSizeMax);

            maxXright = level.bounds.size.x / 2f - currentCamera.orthographicSize * aspectRatio;
            maxXleft = -maxXright;
            maxYright = level.bounds.size.y / 2f - currentCamera.orthographicSize;
            maxYleft = -maxYright;
            Vector3 endPos_1 = cashTransform.position;
            endPos_1.x = Mathf.Clamp(endPos_1.x, maxXleft, maxXright);
            cashTransform.position = endPos_1;
            Vector3 endPos_2 = cashTransform.position;
            endPos_2.y = Mathf.Clamp(endPos_2.y, maxYleft, maxYright);
            cashTransform.position = endPos_2;

            // Refreshing dragOrigin from the first finger lets one-finger panning continue from
            // where that finger is after the pinch, not from where it was before.
            dragOrigin = currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
        }
        else
        {
            
            if (zoomTo != Vector3.zero)
            {
                zoomTo = Vector3.zero;
                if (Input.touchCount > 0)
                {
                    dragOrigin = currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
                }
            }
        }
    }

    void moveCamera()
    {
        if (Input.touchCount == 1)
        {
            // Began records the world point under the finger; on Moved the camera shifts by the
            // gap between that point and the finger's current world point, which keeps the grabbed
            // point under the finger.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                dragOrigin = currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
                isPress = true;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                isPress = false;
            }

            if (isPress)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    cashTransform.position = Vector3.MoveTowards(cashTransform.position, -currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position) + cashTransform.position + dragOrigin, speedMove * Time.deltaTime);
                    Vector3 endPos_1 = cashTransform.position;
                    endPos_1.x = Mathf.Clamp(endPos_1.x, maxXleft, maxXright);
                    cashTransform.position = endPos_1;
                    Vector3 endPos_2 = cashTransform.position;
                    endPos_2.y = Mathf.Clamp(endPos_2.y, maxYleft, maxYright);
                    cashTransform.position = endPos_2;
                }
            }
        }
    }

    /// <summary>
    /// Returns false while a lesson, the first-time advice (no pref yet), the win menu or the bonus
    /// menu is up, or while any child of the gun, air-aim or bomb-help icons is active.
    /// </summary>
    bool isCanChange()
    {
        if (LessonInstallController.ISLESSONSHOWNOW)
        {
            return false;
        }
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceStartWarGameScene))
        {
            return false;
        }
        if (WinGameMenu.IsShow)
        {
            return false;
        }
        if (GameBonusMenuController.isGameBonusMenuActive)
        {
            return false;
        }
        for (int i = 0; i < gun_ico.childCount; i++)
        {
            if (gun_ico.GetChild(i).gameObject.activeSelf)
            {
                return false;
            }
        }
        for (int i = 0; i < aim_air_ico.childCount; i++)
        {
            if (aim_air_ico.GetChild(i).gameObject.activeSelf)
            {
                return false;
            }
        }
        for (int i = 0; i < aim_bomb_help_ico.childCount; i++)
        {
            if (aim_bomb_help_ico.GetChild(i).gameObject.activeSelf)
            {
                return false;
            }
        }

        return true;
    }
}
