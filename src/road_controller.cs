/*
 * Drives enemy waves on a map. Start reads land, air and ship checkpoint paths from child
 * transforms, hands the trail paths to trail_make and can restore an autosaved wave. Once
 * StartLine or a countdown sets isCreate, Update calls creator every frame while the game plays.
 * creator walks level_loader.enemyLines, which Start and showActualRoads also read: it waits out
 * each line's start delay, spawns that line's enemies at fixed intervals through level_factory,
 * and on a wave boundary advances the wave, highlights the next roads, starts a countdown and may
 * autosave. timeStart, timeStart0, deltaTime, deltaTime0 and currentLineCreateEnemiesCount are
 * kept index-aligned with enemyLines: entries are appended, removed or reused together with the
 * lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class road_controller : MonoBehaviour
{
    /// <summary>
    /// Enemies still owed to the current wave. creator adds each line's num when it first tracks
    /// the line and resets the count for a new wave, and it only advances the wave when this reads
    /// zero. Because it is static, Start resets it for each scene.
    /// </summary>
    public static int currentWaveEnemiesCount;

    /// <summary>
    /// Per line, the number of enemies spawned so far.
    /// </summary>
    private List<int> currentLineCreateEnemiesCount;
    /// <summary>
    /// Per line, timeStart counts up to the start delay in timeStart0; after that, deltaTime counts
    /// up to the spawn interval in deltaTime0 between enemies.
    /// </summary>
    private List<float> timeStart0, deltaTime0, timeStart, deltaTime;

    private SpriteRenderer level;

    public trail_make roads;
    public GameObject roadTrails;
    public GameObject timerStartWave;
    /// <summary>
    /// Countdown seconds before the next wave, copied from that wave's first line start delay; it
    /// stays zero until creator reaches the first wave change.
    /// </summary>
    private int timeWaitNextWave;
    private GameObject timerStartWaveGO_0, timerStartWaveGO_1, timerStartWaveGO_2;
    private Text timeToStartWaveText;
    public bool isDebug;
    private GameObject autosave;
    /// <summary>
    /// Reverses the point order inside each checkpoint and each trail line while loading; the order
    /// of lines and checkpoints is kept.
    /// </summary>
    public bool isReverse;
    private float originTimeStartLine;
    private Animator timerStartWaveAnimator;
    public GameObject lesson;
    /// <summary>
    /// Records that a tower has been found, so isSomeTowerSettup stops scanning.
    /// </summary>
    private bool isLessonShow;
    private int timeTimerStartWave;
    private Transform enemyCreate;

    /// <summary>
    /// Section of 2D-array = line
    /// Section of 1D-array = checkpoints
    /// Item = coordinates
    /// </summary>
    public List<List<List<Vector3>>> road = new List<List<List<Vector3>>>();
    /// <summary>
    /// Same layout as road, for air and ship paths; each stays empty when its checkpoint child is
    /// missing.
    /// </summary>
    public List<List<List<Vector3>>> airRoad = new List<List<List<Vector3>>>();
    public List<List<List<Vector3>>> shipRoad = new List<List<List<Vector3>>>();
    /// <summary>
    /// Section of 1D-array = line
    /// Item = checkpoints's coordinates
    /// </summary>
    public List<List<Vector3>> roadTrail = new List<List<Vector3>>();
    /// <summary>
    /// Same layout as roadTrail; the trail lists are filled only outside debug mode.
    /// </summary>
    public List<List<Vector3>> airRoadTrail = new List<List<Vector3>>();
    public List<List<Vector3>> shipRoadTrail = new List<List<Vector3>>();

    /// <summary>
    /// Update spawns only while this is true; StartLine and a nonzero countdown set it, and nothing
    /// in this class clears it.
    /// </summary>
    [HideInInspector]
    public bool isCreate;

    /// <summary>
    /// Index + 1 of every line flagged last, that is, how many lines exist up to the end of each
    /// wave; with last lines at indexes 2 and 5 it holds [3, 6].
    /// </summary>
    private List<int> numTotalList = new List<int>();

    void Start()
    {
        level = GameObject.Find("level").transform.GetChild(1).GetComponent<SpriteRenderer>();

        // The autosave object is optional, and every later use checks it for null.
        Transform autoSaveTransform = GameObject.Find("Interface Camera/Canvas/Panel_up").transform.Find("Autosave");
        if (autoSaveTransform != null)
        {
            autosave = autoSaveTransform.gameObject;
        }

        loadRoads();
        // Debug mode draws trails from every road point; otherwise the trails come from the
        // checkpoints under the parent's trail child.
        if (isDebug)
        {
            roads.makeTrails(road, (int)GameParametrs.ROAD_TYPE.LAND);
            roads.makeTrails(airRoad, (int)GameParametrs.ROAD_TYPE.AIR);
            roads.makeTrails(shipRoad, (int)GameParametrs.ROAD_TYPE.SHIP);
        }
        else
        {
            loadTrails();
            roads.makeTrails(roadTrail, (int)GameParametrs.ROAD_TYPE.LAND);
            roads.makeTrails(airRoadTrail, (int)GameParametrs.ROAD_TYPE.AIR);
            roads.makeTrails(shipRoadTrail, (int)GameParametrs.ROAD_TYPE.SHIP);
        }

        timeStart0 = new List<float>();
        timeStart = new List<float>();
        deltaTime0 = new List<float>();
        deltaTime = new List<float>();
        currentLineCreateEnemiesCount = new List<int>();

        timerStartWaveAnimator = timerStartWave.GetComponent<Animator>();
        // Children 1 to 3 of the timer hold the countdown parts, and child 2 carries the Text that
        // shows the seconds.
        timerStartWaveGO_0 = timerStartWave.transform.GetChild(1).gameObject;
        timerStartWaveGO_1 = timerStartWave.transform.GetChild(2).gameObject;
        timerStartWaveGO_2 = timerStartWave.transform.GetChild(3).gameObject;
        timeToStartWaveText = timerStartWaveGO_1.GetComponent<Text>();

        // Without this reset, the static count would carry over from the previous scene.
        currentWaveEnemiesCount = 0;
        for (int i = 0; i < level_loader.enemyLines.Count; i++)
        {
            if (level_loader.enemyLines[i].last)
            {
                numTotalList.Add(i + 1);
            }
        }
        // On resume, the saved wave number is restored and the saved number of already played
        // lines is dropped from the front. The start delays of the remaining first wave are then
        // rebased so that its first line starts at zero.
        if (PrefManager.HasPref(PrefManager.AutoSaveIdLevel))
        {
            interface_controller.setWave(PrefManager.GetIntPref(PrefManager.AutoSaveStageNumWave));
            for (int i = 0; i < PrefManager.GetIntPref(PrefManager.AutoSaveStageNumWaveTotal); i++)
            {
                level_loader.enemyLines.Remove(level_loader.enemyLines[0]);
            }
            for (int i = 0; i < level_loader.enemyLines.Count; i++)
            {
                if (level_loader.enemyLines[i].last || level_loader.enemyLines[i].waitPrevious)
                {
                    if (i != 0)
                    {
                        break;
                    }
                }
                else
                {
                    enemies_line new_enemies_line = new enemies_line();
                    new_enemies_line.set(level_loader.enemyLines[i].type, level_loader.enemyLines[i].subType, level_loader.enemyLines[i].road,
                            level_loader.enemyLines[i].lives, level_loader.enemyLines[i].speed, level_loader.enemyLines[i].price,
                            level_loader.enemyLines[i].timeStart - level_loader.enemyLines[0].timeStart, level_loader.enemyLines[i].timeDelta,
                            level_loader.enemyLines[i].num, level_loader.enemyLines[i].waitPrevious, level_loader.enemyLines[i].last);
                    level_loader.enemyLines[i] = new_enemies_line;
                }
               
            }
            enemies_line new_enemies_line1 = new enemies_line();
            new_enemies_line1.set(level_loader.enemyLines[0].type, level_loader.enemyLines[0].subType, level_loader.enemyLines[0].road,
                          level_loader.enemyLines[0].lives, level_loader.enemyLines[0].speed, level_loader.enemyLines[0].price,
                          0, level_loader.enemyLines[0].timeDelta,
                          level_loader.enemyLines[0].num, level_loader.enemyLines[0].waitPrevious, level_loader.enemyLines[0].last);
            level_loader.enemyLines[0] = new_enemies_line1;
        }
        else
        {
            interface_controller.setWave(1);
        }
        // All road highlights start hidden. With an autosaved difficulty and no UnlockLevel they
        // stay hidden. Otherwise they are shown, together with the countdown, only when no
        // difficulty is saved or the level or stage id is 0.
        closeActualRoads();
        if (PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && (!PrefManager.HasPref(PrefManager.UnlockLevel)))
        {
            closeActualRoads();
        }
        else
        {
            if ((!PrefManager.HasPref(PrefManager.AutoSaveStageDifficult)) || PreLoadSceneController.idLevel == 0 || PreLoadSceneController.idStage == 0)
            {
                StartCoroutine(showActualRoads(false));
            }
        }
    }

    /// <summary>
    /// Reports whether spawning may start: true once UnlockLevel is stored or once any object three
    /// levels under level_factory.towers is active. A true answer is cached in isLessonShow.
    /// </summary>
    private bool isSomeTowerSettup()
    {
        if (PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            isLessonShow = true;
            return true;
        }
        if (isLessonShow)
        {
            return true;
        }
        for (int i = 0; i < level_factory.towers.childCount; i++)
        {
            for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
            {
                for (int z = 0; z < level_factory.towers.GetChild(i).GetChild(j).childCount; z++)
                {
                    if (level_factory.towers.GetChild(i).GetChild(j).GetChild(z).gameObject.activeSelf)
                    {
                        isLessonShow = true;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Starts spawning, or pulls the current lines forward if spawning is already running. When a
    /// lesson object exists, nothing starts until a tower is placed; the lesson is shown instead.
    /// </summary>
    public void StartLine()
    {
        if (lesson != null)
        {
            if (isSomeTowerSettup())
            {
                lesson.SetActive(false);
                // Stopping by name works because showActualRoads starts TimerStartWave by its name
                // string.
                StopCoroutine("TimerStartWave");
                timerStartWaveAnimator.SetBool("Close", true);
                closeActualRoads();
                // The first call only enables spawning; later calls shift the start delays.
                if (!isCreate)
                {
                    isCreate = true;
                }
                else
                {
                    if (timeStart0.Count > 0 && timeStart.Count > 0)
                    {
                        originTimeStartLine = timeStart0[0];
                    }
                    else
                    {
                        originTimeStartLine = 0;
                    }
                    for (int i = 0; i < timeStart0.Count; i++)
                    {
                        if (timeStart.Count > i)
                        {
                            timeStart0[i] = timeStart0[i] - (originTimeStartLine - timeStart[i]);
                        }
                        else
                        {
                            timeStart0[i] = 3;
                        }
                    }
                }
            }
            else
            {
                timerStartWaveAnimator.SetBool("Close", true);
                lesson.SetActive(true);
            }
        }
        else
        {
            // Same as the lesson branch, but without the tower check.
            StopCoroutine("TimerStartWave");
            timerStartWaveAnimator.SetBool("Close", true);
            closeActualRoads();
            if (!isCreate)
            {
                isCreate = true;
            }
            else
            {
                if (timeStart0.Count > 0 && timeStart.Count > 0)
                {
                    originTimeStartLine = timeStart0[0];
                }
                else
                {
                    originTimeStartLine = 0;
                }
                for (int i = 0; i < timeStart0.Count; i++)
                {
                    if (timeStart.Count > i)
                    {
                        timeStart0[i] = timeStart0[i] - (originTimeStartLine - timeStart[i]);
                    }
                    else
                    {
                        timeStart0[i] = 3;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empties the static lists of live tanks, planes and ships, then forces a garbage collection.
    /// </summary>
    private void ClearRubbish()
    {
        tank_controller.currentTanks.Clear();
        plane_controller.currentPlanes.Clear();
        ship_controller.currentShips.Clear();
        System.GC.Collect();
    }

    /// <summary>
    /// Opens the timer panel. With a zero wait the panel stays open until StartLine closes it.
    /// Otherwise it shows the countdown and turns spawning on, so the line timers already run while
    /// the numbers count down.
    /// </summary>
    IEnumerator TimerStartWave()
    {
        timerStartWaveAnimator.SetBool("Close", false);
        timeTimerStartWave = timeWaitNextWave;
        if (timeTimerStartWave != 0)
        {
            timerStartWaveGO_0.SetActive(true);
            timerStartWaveGO_1.SetActive(true);
            timerStartWaveGO_2.SetActive(false);
            isCreate = true;

            // The count drops only while the game plays, so a pause freezes the number while the
            // loop keeps polling once a second. The text shows N down to 1.
            while (timeTimerStartWave > 0)
            {
                if (GameParametrs.ISPLAY)
                {
                    timeToStartWaveText.text = timeTimerStartWave.ToString();
                    timeTimerStartWave--;
                }
                yield return new WaitForSeconds(1.0f);
            }

            // When the count ends, the panel closes and the road highlights are hidden, as in
            // StartLine but without shifting any delays.
            timerStartWaveAnimator.SetBool("Close", true);
            closeActualRoads();
        }
    }

    /// <summary>
    /// Advances every active line by one frame. Lines are handled in order until the first
    /// waitPrevious line beyond index 0, which waits for a later pass.
    /// </summary>
    private void creator()
    {
        for (int i = 0; i < level_loader.enemyLines.Count; i++)
        {
            if (!level_loader.enemyLines[i].waitPrevious||i==0)
            {
                //creates
                if (i == timeStart.Count)
                {
                    // A line reached for the first time gets its tracking entries appended;
                    // because lines are reached in order, its index equals the list length.
                    // deltaTime starts equal to the interval, so the first enemy appears as soon
                    // as the start delay has passed.
                    timeStart.Add(0);
                    timeStart0.Add(level_loader.enemyLines[i].timeStart);
                    deltaTime.Add(level_loader.enemyLines[i].timeDelta);
                    deltaTime0.Add(level_loader.enemyLines[i].timeDelta);
                    currentLineCreateEnemiesCount.Add(0);
                    currentWaveEnemiesCount = currentWaveEnemiesCount + level_loader.enemyLines[i].num;
                }

                // Phase one waits out the start delay.
                if (timeStart[i] < timeStart0[i])
                {
                    timeStart[i] = timeStart[i] + Time.deltaTime;
                }
                else
                {
                    // Phase two spawns num enemies, one per interval.
                    if (currentLineCreateEnemiesCount[i] < level_loader.enemyLines[i].num)
                    {
                        if (deltaTime[i] < deltaTime0[i])
                        {
                            deltaTime[i] = deltaTime[i] + Time.deltaTime;
                        }
                        else
                        {
                            deltaTime[i] = 0;
                            enemyCreate = level_factory.createEnemy(level_loader.enemyLines[i].type, level_loader.enemyLines[i].subType, level_loader.enemyLines[i].lives,
                                level_loader.enemyLines[i].speed, level_loader.enemyLines[i].price, level_loader.enemyLines[i].road);
                            // On a null result, level_factory builds a new enemy of that type and
                            // subtype and creation is retried; the retry's result is not kept.
                            if (enemyCreate == null)
                            {
                                level_factory.createNewEnemy(level_loader.enemyLines[i].type, level_loader.enemyLines[i].subType);
                                level_factory.createEnemy(level_loader.enemyLines[i].type, level_loader.enemyLines[i].subType, level_loader.enemyLines[i].lives,
                                    level_loader.enemyLines[i].speed, level_loader.enemyLines[i].price, level_loader.enemyLines[i].road);
                            }
                            currentLineCreateEnemiesCount[i]++;
                        }

                    }
                    else
                    {
                        // A finished line that is not last and is followed by a waitPrevious line
                        // is dropped along with its tracking entries. Stepping i back makes the
                        // next pass look at the waiting line at the same index, and that line runs
                        // only if the index is 0.
                        if (!level_loader.enemyLines[i].last)
                        {
                            if (level_loader.enemyLines[i + 1].waitPrevious)
                            {
                                level_loader.enemyLines.RemoveAt(i);

                                currentLineCreateEnemiesCount.RemoveAt(i);
                                timeStart.RemoveAt(i);
                                timeStart0.RemoveAt(i);
                                deltaTime.RemoveAt(i);
                                deltaTime0.RemoveAt(i);

                                i--;
                                continue;
                            }
                        }
                        //new line
                        if (currentWaveEnemiesCount == 0)
                        {
                            // At a wave change, the finished last line is removed and the next
                            // wave's first line takes over its tracking slot with fresh values.
                            // The countdown then uses that line's start delay, truncated to whole
                            // seconds.
                            if (level_loader.enemyLines.Count > i + 1)
                            {
                                if (level_loader.enemyLines[i + 1].waitPrevious)
                                {
                                    interface_controller.setWave(interface_controller.wave + 1);
                                    level_loader.enemyLines.RemoveAt(i);

                                    currentLineCreateEnemiesCount[i] = 0;
                                    timeStart[i] = 0;
                                    timeStart0[i] = level_loader.enemyLines[i].timeStart;
                                    deltaTime[i] = level_loader.enemyLines[i].timeDelta;
                                    deltaTime0[i] = level_loader.enemyLines[i].timeDelta;

                                    timeWaitNextWave = (int)timeStart0[i];

                                    // Every fifth wave is autosaved, but only while wave + 2 is
                                    // below maxWave; with maxWave 20, waves 5, 10 and 15 save but
                                    // 20 does not. For wave 5 the call passes numTotalList[3], the
                                    // line count through the end of wave 4.
                                    if (interface_controller.wave % 5 == 0)
                                    {
                                        if(interface_controller.wave + 2 < interface_controller.maxWave)
                                        {
                                            if (autosave != null)
                                            {
                                                autosave.SetActive(true);
                                                autosave.GetComponent<SaveSemiStageProgress>().AutoSaveProgressStage(interface_controller.wave, numTotalList[interface_controller.wave - 2]);
                                            }
                                        }
                                    }
                                    StartCoroutine(showActualRoads(true));

                                    // The wave count restarts from this line's num, and the lines
                                    // after it add theirs when first tracked.
                                    currentWaveEnemiesCount = 0;
                                    currentWaveEnemiesCount = currentWaveEnemiesCount + level_loader.enemyLines[i].num;

                                    continue;
                                }
                            }
                            // After the final line, with no enemies left, the win menu opens
                            // unless the lose or win menu is already showing.
                            if (level_loader.enemyLines.Count <= i + 1)
                            {
                                if (!GameObject.Find("Interface Camera/Canvas").transform.Find("Lose_menu").gameObject.activeSelf)
                                {
                                    if (!GameObject.Find("Interface Camera/Canvas").transform.Find("Win_menu").gameObject.activeSelf)
                                    {
                                        GameObject.Find("Interface Camera/Canvas").transform.Find("Win_menu").GetComponent<WinGameMenu>().Win();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Starts the countdown by name, then after 0.2 s or the end of the frame shows the road
    /// highlight of each line up to and including the first line flagged last, which is the current
    /// wave. Under roadTrails, the child at each ROAD_TYPE value holds one highlight per road
    /// index.
    /// </summary>
    IEnumerator showActualRoads(bool wait)
    {
        StartCoroutine("TimerStartWave");

        if (wait)
        {
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < level_loader.enemyLines.Count; i++)
        {
            if (level_loader.enemyLines[i].type == (int)GameParametrs.ROAD_TYPE.LAND)
            {
                if (!level_loader.enemyLines[i].last)
                {
                    roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.LAND).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                }
                else
                {
                    roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.LAND).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                    break;
                }
            }
            if (level_loader.enemyLines[i].type == (int)GameParametrs.ROAD_TYPE.AIR)
            {
                if (!level_loader.enemyLines[i].last)
                {
                    roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.AIR).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                }
                else
                {
                    roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.AIR).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                    break;
                }
            }
            if (level_loader.enemyLines[i].type == (int)GameParametrs.ROAD_TYPE.SHIP)
            {
                if (!level_loader.enemyLines[i].last)
                {
                    roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.SHIP).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                }
                else
                {
                    roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.SHIP).GetChild(level_loader.enemyLines[i].road).gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Hides every road highlight of all three types.
    /// </summary>
    private void closeActualRoads()
    {
        for (int i = 0; i < roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.LAND).childCount; i++)
        {
            roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.LAND).GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.AIR).childCount; i++)
        {
            roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.AIR).GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.SHIP).childCount; i++)
        {
            roadTrails.transform.GetChild((int)GameParametrs.ROAD_TYPE.SHIP).GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the checkpoints, aircheckpoints and shipcheckpoints children into road, airRoad and
    /// shipRoad as world positions grouped by line, checkpoint and point, hiding every point
    /// marker. The land child must exist, while air and ship are skipped when missing.
    /// </summary>
    private void loadRoads()
    {
        Transform checkpoints = transform.Find("checkpoints");
        for (int i = 0; i < checkpoints.childCount; i++)
        {
            road.Add(new List<List<Vector3>>());
            Transform line = checkpoints.GetChild(i);
            if (!isReverse)
            {
                for (int k = 0; k < line.childCount; k++)
                {
                    road[i].Add(new List<Vector3>());
                    for (int w = 0; w < line.GetChild(k).childCount; w++)
                    {
                        road[i][k].Add(line.GetChild(k).GetChild(w).position);
                        line.GetChild(k).GetChild(w).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int k = 0; k < line.childCount; k++)
                {
                    road[i].Add(new List<Vector3>());
                    // Reverse mode flips only the points inside one checkpoint: points A, B, C
                    // become C, B, A, while the checkpoint order stays.
                    for (int w = line.GetChild(k).childCount - 1; w > -1; w--)
                    {
                        road[i][k].Add(line.GetChild(k).GetChild(w).position);
                        line.GetChild(k).GetChild(w).gameObject.SetActive(false);
                    }
                }
            }
        }

        Transform aircheckpoints = transform.Find("aircheckpoints");
        if (aircheckpoints != null)
        {
            for (int i = 0; i < aircheckpoints.childCount; i++)
            {
                airRoad.Add(new List<List<Vector3>>());
                Transform line = aircheckpoints.GetChild(i);
                if (!isReverse)
                {
                    for (int k = 0; k < line.childCount; k++)
                    {
                        airRoad[i].Add(new List<Vector3>());
                        for (int w = 0; w < line.GetChild(k).childCount; w++)
                        {
                            airRoad[i][k].Add(line.GetChild(k).GetChild(w).position);
                            line.GetChild(k).GetChild(w).gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < line.childCount; k++)
                    {
                        airRoad[i].Add(new List<Vector3>());
                        for (int w = line.GetChild(k).childCount - 1; w > -1; w--)
                        {
                            airRoad[i][k].Add(line.GetChild(k).GetChild(w).position);
                            line.GetChild(k).GetChild(w).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        Transform shipCheckpoints = transform.Find("shipcheckpoints");
        if (shipCheckpoints != null)
        {
            for (int i = 0; i < shipCheckpoints.childCount; i++)
            {
                shipRoad.Add(new List<List<Vector3>>());
                Transform line = shipCheckpoints.GetChild(i);
                if (!isReverse)
                {
                    for (int k = 0; k < line.childCount; k++)
                    {
                        shipRoad[i].Add(new List<Vector3>());
                        for (int w = 0; w < line.GetChild(k).childCount; w++)
                        {
                            shipRoad[i][k].Add(line.GetChild(k).GetChild(w).position);
                            line.GetChild(k).GetChild(w).gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < line.childCount; k++)
                    {
                        shipRoad[i].Add(new List<Vector3>());
                        for (int w = line.GetChild(k).childCount - 1; w > -1; w--)
                        {
                            shipRoad[i][k].Add(line.GetChild(k).GetChild(w).position);
                            line.GetChild(k).GetChild(w).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Works like loadRoads, but for the flat trail paths under the parent's trail child. Each line
    /// is a single list of point positions, the markers are hidden, and reverse mode flips whole
    /// lines.
    /// </summary>
    private void loadTrails()
    {
        Transform checkpoints = transform.parent.Find("trail").Find("checkpoints");
        for (int i = 0; i < checkpoints.childCount; i++)
        {
            roadTrail.Add(new List<Vector3>());
            Transform line = checkpoints.GetChild(i);
            if (!isReverse)
            {
                for (int j = 0; j < line.childCount; j++)
                {
                    roadTrail[i].Add(line.GetChild(j).position);
                    line.GetChild(j).gameObject.SetActive(false);
                }
            }
            else
            {
                for (int j = line.childCount - 1; j > -1; j--)
                {
                    roadTrail[i].Add(line.GetChild(j).position);
                    line.GetChild(j).gameObject.SetActive(false);
                }
            }
        }

        Transform aircheckpoints = transform.parent.Find("trail").Find("aircheckpoints");
        if (aircheckpoints != null)
        {
            for (int i = 0; i < aircheckpoints.childCount; i++)
            {
                airRoadTrail.Add(new List<Vector3>());
                Transform line = aircheckpoints.GetChild(i);
                if (!isReverse)
                {
                    for (int j = 0; j < line.childCount; j++)
                    {
                        airRoadTrail[i].Add(line.GetChild(j).position);
                        line.GetChild(j).gameObject.SetActive(false);
                    }
                }
                else
                {
                    for (int j = line.childCount - 1; j > -1; j--)
                    {
                        airRoadTrail[i].Add(line.GetChild(j).position);
                        line.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
        }
        Transform shipCheckpoints = transform.parent.Find("trail").Find("shipcheckpoints");
        if (shipCheckpoints != null)
        {
            for (int i = 0; i < shipCheckpoints.childCount; i++)
            {
                shipRoadTrail.Add(new List<Vector3>());
                Transform line = shipCheckpoints.GetChild(i);
                if (!isReverse)
                {
                    for (int j = 0; j < line.childCount; j++)
                    {
                        shipRoadTrail[i].Add(line.GetChild(j).position);
                        line.GetChild(j).gameObject.SetActive(false);
                    }
                }
                else
                {
                    for (int j = line.childCount - 1; j > -1; j--)
                    {
                        shipRoadTrail[i].Add(line.GetChild(j).position);
                        line.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Wave timers advance only through creator here, so a pause (ISPLAY false) or an unset
    /// isCreate freezes them.
    /// </summary>
    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            if (isCreate)
            {
                creator();
            }
        }
    }
}
