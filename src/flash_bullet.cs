/*
 * Pooled chain-lightning segment: a line sprite stretched from a from transform to a to target,
 * fired by a tower that has a tower5_controller. refresh configures and shows it. While the game
 * plays, Update re-aims it each frame, and every 1/vFire seconds it damages its target, credits
 * the tower with experience and, while chainNum is above zero, spawns further segments to nearby
 * tanks and ships through level_factory.createFlash. It hides itself when an endpoint or its tower
 * goes inactive, when the target leaves range, or when the chain back to the tower's tool breaks.
 */
using UnityEngine;

public class flash_bullet : MonoBehaviour
{
    private Transform cashTransform;
    public Transform from, to, tower, flashPrev;

    private tower_controller tower_controll;

    private float size0;

    private int type;

    private float damage, maxDist;

    private int chainNum;
    private float vFire, timeShoot0, timeShoot;

    /// <summary>
    /// Search radius around the current target for the next link; its square, distFindSq, is also
    /// handed on as the next segment's range.
    /// </summary>
    public float distFind;
    private float distFindSq;

    public void init(int type)
    {
        cashTransform = transform;
        cashTransform.parent = level_factory.flashTransform.GetChild(type);
        this.type = type;
        size0 = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        distFindSq = distFind * distFind;
        gameObject.SetActive(false);
    }

    public void refresh(Transform from, Transform to, Transform tower, Transform flashPrev, float damage, float vFire, float maxDist, int chainNum)
    {
        this.from = from;
        this.to = to;
        this.tower = tower;
        tower_controll = tower.GetComponent<tower_controller>();
        this.flashPrev = flashPrev;
        this.damage = damage;
        this.maxDist = maxDist;
        // The argument is treated as a squared distance, since searchTarget passes distFindSq, and
        // only its root is kept.
        this.maxDist = Mathf.Sqrt(maxDist);
        this.chainNum = chainNum;
        this.vFire = vFire;
        // vFire is hits per second: with vFire 4 the segment fires every 0.25 s.
        timeShoot0 = 1f / vFire;
        timeShoot = timeShoot0;
        setPatametrs();
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            timeShoot -= Time.deltaTime;
            if (!from.gameObject.activeSelf || !to.gameObject.activeSelf || !tower.gameObject.activeSelf)
            {
                gameObject.SetActive(false);
                return;
            }
            if (isChain())
            {
                setPatametrs();
                // setPatametrs may have just hidden the segment because the target moved out of
                // range, so activeSelf is checked again.
                if (timeShoot < 0f && gameObject.activeSelf)
                {
                    searchTarget();
                    if (to.gameObject.activeSelf)
                    {
                        // Damage scales with the time since the last hit, 1/vFire − timeShoot, so
                        // a frame's overshoot is not lost: with vFire 4, damage 10 and timeShoot
                        // −0.05 s, the hit is 10 × 0.30 = 3.
                        to.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage * (1f / vFire - timeShoot));
                        tower_controll.CountExpirience(damage * (1f / vFire - timeShoot));
                    }
                    timeShoot = timeShoot0;
                    
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    private void setPatametrs()
    {
        // Only x and y are taken from the source and the segment keeps its own z, so it follows a
        // moving source.
        cashTransform.position = new Vector3(from.position.x, from.position.y, cashTransform.position.z);
        float dist = Vector3.Distance(cashTransform.position, to.position);
        if (dist > maxDist)
        {
            gameObject.SetActive(false);
            return;
        }
        float size = dist / size0;
        // atan2 in degrees points the sprite's local x axis at the target, and the x scale is
        // distance over the unscaled width, so a 1-unit sprite spanning 3 units gets scale 3.
        cashTransform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(to.position.y - cashTransform.position.y, to.position.x - cashTransform.position.x) * 180f / Mathf.PI);
        cashTransform.localScale = new Vector3(size, 1f, 1f);
    }

    private bool isChain()
    {
        // A segment starting at the tower's tool is the chain head and always counts as linked;
        // any other link counts only while its parent is active and some active segment of the
        // same tower still starts at the tool.
        Transform flashTool = tower.GetComponent<tower5_controller>().toolTransform;
        if (from == flashTool)
        {
            return true;
        }
        else
        {
            if (!flashPrev.gameObject.activeSelf)
            {
                return false;
            }
            for (int i = 0; i < level_factory.flashTransform.GetChild(0).childCount; i++)
            {
                Transform flash = level_factory.flashTransform.GetChild(0).GetChild(i);
                if (flash.gameObject.activeSelf)
                {
                    if (flash.GetComponent<flash_bullet>().tower == tower)
                    {
                        if (flash.GetComponent<flash_bullet>().from == flashTool)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    private void searchTarget()
    {
        // With chainNum 2, the head can spawn links holding 1, and those can spawn links holding
        // 0, which search no further.
        if (chainNum > 0)
        {
            for (int ind_Tank = 0; ind_Tank < tank_controller.currentTanks.Count; ind_Tank++)
            {
                Transform scanTank = tank_controller.currentTanks[ind_Tank];
                if (scanTank != to)
                {
                    // replice stays true only if no other active segment of the same tower already
                    // targets this tank, so held targets are skipped.
                    bool replice = true;
                    for (int i = 0; i < level_factory.flashTransform.GetChild(0).childCount; i++)
                    {
                        Transform flash = level_factory.flashTransform.GetChild(0).GetChild(i);
                        if (flash.gameObject.activeSelf)
                        {
                            Transform flashTarget = flash.GetComponent<flash_bullet>().to;
                            if (flash != cashTransform)
                            {
                                if (flashTarget == scanTank)
                                {
                                    if (flash.GetComponent<flash_bullet>().tower == tower)
                                    {
                                        replice = false;
                                    }
                                }
                            }
                        }
                    }
                    if (replice == true)
                    {
                        // Axis prefilter, then a squared-distance test against distFindSq measured
                        // from the current target; each enemy that passes gets its own new link
                        // with this segment as flashPrev.
                        if (Mathf.Abs(scanTank.position.x - to.position.x) < distFind)
                        {
                            if (Mathf.Abs(scanTank.position.y - to.position.y) < distFind)
                            {
                                float currentDist = (to.position - scanTank.position).sqrMagnitude;
                                if (currentDist < distFindSq)
                                {
                                    level_factory.createFlash(0, to, scanTank, tower, cashTransform, damage, vFire, distFindSq, chainNum - 1);
                                }
                            }
                        }
                    }
                }
            }

            // Ships go through the same search as tanks.
            for (int ind_Ship = 0; ind_Ship < ship_controller.currentShips.Count; ind_Ship++)
            {
                Transform scanShip = ship_controller.currentShips[ind_Ship];
                if (scanShip != to)
                {
                    bool replice = true;
                    for (int i = 0; i < level_factory.flashTransform.GetChild(0).childCount; i++)
                    {
                        Transform flash = level_factory.flashTransform.GetChild(0).GetChild(i);
                        if (flash.gameObject.activeSelf)
                        {
                            Transform flashTarget = flash.GetComponent<flash_bullet>().to;
                            if (flash != cashTransform)
                            {
                                if (flashTarget == scanShip)
                                {
                                    if (flash.GetComponent<flash_bullet>().tower == tower)
                                    {
                                        replice = false;
                                    }
                                }
                            }
                        }
                    }
                    if (replice == true)
                    {
                        if (Mathf.Abs(scanShip.position.x - to.position.x) < distFind)
                        {
                            if (Mathf.Abs(scanShip.position.y - to.position.y) < distFind)
                            {
                                float currentDist = (to.position - scanShip.position).sqrMagnitude;
                                if (currentDist < distFindSq)
                                {
                                    level_factory.createFlash(0, to, scanShip, tower, cashTransform, damage, vFire, distFindSq, chainNum - 1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
