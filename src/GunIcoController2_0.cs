/*
 * A placement cursor that follows the mouse and, on left-button release, creates one of four
 * things by type: a tower (0), a bomb (1), an air aim (2) or a bomb-help aim (3). Init must run
 * first, because it sets cashTransform, the parent, the sprite and the ring sizes from the
 * level_loader tables. OnEnable starts a 0.1 s delay; a release before it ends only closes the
 * cursor. In Update, radiusSr's colour is the placement verdict: white creates the object and
 * charges its price, and wrongPosColor does nothing. For towers, "level"-tagged trigger overlaps
 * and existing tower bounds block the spot. isSomeIcoActive is shared with other classes.
 */
using System.Collections;
using UnityEngine;

public class GunIcoController2_0 : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every cursor instance. It is set on enable and cleared on
    /// disable, and LessonInstallController reads it to hide its hand.
    /// </summary>
    public static bool isSomeIcoActive = false;

    /// <summary>
    /// Ring scaled to the chosen weapon's radius. Its colour doubles as the flag that the release
    /// handler checks: white means create and pay.
    /// </summary>
    public SpriteRenderer radiusSr;
    /// <summary>
    /// Ring sized to the tower's own collider radius for type 0; hidden for type 1.
    /// </summary>
    public SpriteRenderer boundSr;
    private Transform cashTransform;
    /// <summary>
    /// True while the cursor's trigger overlaps a collider tagged "level"; while true,
    /// SetColorTowerCollider leaves onEnterTower unchanged.
    /// </summary>
    private bool onEnter;
    /// <summary>
    /// Recomputed every frame for type 0 as price &gt; money.
    /// </summary>
    private bool needMoney;
    /// <summary>
    /// True while the cursor's bound overlaps an active tower's bound.
    /// </summary>
    private bool onEnterTower;
    public Color wrongPosColor;
    /// <summary>
    /// The cursor's own bound radius, the collider radius after the 1.1 margin; it is added to each
    /// tower's bound radius in the overlap test.
    /// </summary>
    private float rBoundTower;
    private int subType;
    private int type;
    /// <summary>
    /// Preview sprite. Update moves its parent, not the cursor, so the preview can stay at the last
    /// valid spot while the mouse moves on.
    /// </summary>
    public Transform gun;
    private bool canCreate;
    /// <summary>
    /// Animator on "level/sObj" that gets "Show" toggled with the cursor. Only type 0 Init assigns
    /// it, hence the null checks.
    /// </summary>
    private Animator levelColor;
    /// <summary>
    /// Last free spot within reach. A tower is created here, not at the raw mouse point; a z of
    /// -100 is the reset value.
    /// </summary>
    private Vector3 lastOkPosition;
    /// <summary>
    /// Set only by the four-argument Init; Update calls StartReload on it after placing type 2 or
    /// 3.
    /// </summary>
    private button_gun_script button_gun;
    /// <summary>
    /// Beyond this distance from lastOkPosition, Update resets the preview and chooses a fresh snap
    /// point.
    /// </summary>
    private float maxDistToOkPosition = 30;


    void OnEnable()
    {
        canCreate = false;
        // Clears the snap point from a previous use of this cursor; Update's far branch writes the
        // same reset value.
        lastOkPosition = new Vector3(0, 0, -100);
        // Until the coroutine finishes, canCreate is false, so Update takes the branch where a
        // release just closes the cursor.
        StartCoroutine(WaitForCanCreate());
        if (levelColor != null)
        {
            levelColor.SetBool("Show", true);
        }

        isSomeIcoActive = true;
    }

    void OnDisable()
    {
        if (levelColor != null)
        {
            levelColor.SetBool("Show", false);
        }

        isSomeIcoActive = false;
    }

    IEnumerator WaitForCanCreate()
    {
        // Starts in the wrong colour so nothing counts as placeable before the first Update check.
        radiusSr.color = wrongPosColor;
        yield return new WaitForSeconds(0.1f);
        canCreate = true;
        // Both flags start in the blocked state. needMoney is recomputed before it is used, and
        // onEnterTower is recomputed by SetColorTowerCollider unless onEnter is true, in which
        // case it stays blocked.
        needMoney = true;
        onEnterTower = true;
    }

    /// <summary>
    /// Configures the cursor for a weapon type and subType; the type selects the parent object, the
    /// parameter table and the ring scaling. This overload leaves button_gun as it was.
    /// </summary>
    public void Init(int type, int subType, Sprite sprite)
    {
        this.type = type;
        this.subType = subType;
        cashTransform = transform;
        Transform radiusTransform = radiusSr.transform;
        Transform boundTransform;
        if (type == 0)
        {
            boundTransform = boundSr.transform;
            cashTransform.parent = GameObject.Find("gun_ico").transform;
            this.subType = subType;
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            // Picks the collider radius as the larger distance from the sprite pivot to a
            // horizontal edge. Example at scale 1: width 128 px, 100 ppu, pivot.x 32 gives a width
            // of 1.28 > 0.64, so the radius is 1.28 − 0.32 = 0.96; after the 1.1 margin it is
            // 1.056.
            if (gun.GetComponent<SpriteRenderer>().bounds.size.x >
                2 * gun.GetComponent<SpriteRenderer>().sprite.pivot.x /
                gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit)
            {
                GetComponent<CircleCollider2D>().radius =
                    gun.GetComponent<SpriteRenderer>().bounds.size.x -
                    gun.GetComponent<SpriteRenderer>().sprite.pivot.x /
                    gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }
            else
            {
                GetComponent<CircleCollider2D>().radius =
                    gun.GetComponent<SpriteRenderer>().sprite.pivot.x /
                    gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }

            GetComponent<CircleCollider2D>().radius *= 1.1f;
            rBoundTower = GetComponent<CircleCollider2D>().radius;
            // Sets the ring's world diameter to twice the table radius: scale = radius / current
            // width × 2. Example: a ring 2 units wide at unit scale with radius 3 gets scale 3, so
            // it becomes 6 wide.
            float scale = level_loader.towerParametrs[subType][0].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
            // The same scaling applied to the bound ring, so it draws the collider's circle.
            scale = GetComponent<CircleCollider2D>().radius / boundSr.bounds.size.x * 2;
            boundSr.transform.localScale = new Vector3(scale, scale, 1);
            levelColor = GameObject.Find("level/sObj").GetComponent<Animator>();
        }

        if (type == 1)
        {
            boundTransform = boundSr.transform;
            cashTransform.parent = GameObject.Find("gun_ico").transform;
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            // Bombs use no bound ring; only the radius ring shows.
            boundTransform.gameObject.SetActive(false);
            float scale = level_loader.bombParametrs[subType].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
        }

        if (type == 2)
        {
            cashTransform.parent = GameObject.Find("aim_air_ico").transform;
            float scale = level_loader.planeParametrs[subType].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
        }

        if (type == 3)
        {
            cashTransform.parent = GameObject.Find("aim_bomb_help_ico").transform;
            float scale = level_loader.bombHelpParametrs[subType].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
        }
    }


    /// <summary>
    /// Same setup as the three-argument Init, and it also stores button_gun for the reload call
    /// after placing type 2 or 3.
    /// </summary>
    public void Init(int type, int subType, Sprite sprite, button_gun_script button_gun)
    {
        this.type = type;
        this.subType = subType;
        this.button_gun = button_gun;
        cashTransform = transform;
        Transform radiusTransform = radiusSr.transform;
        Transform boundTransform;

        if (type == 0)
        {
            boundTransform = boundSr.transform;
            cashTransform.parent = GameObject.Find("gun_ico").transform;
            this.subType = subType;
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            if (gun.GetComponent<SpriteRenderer>().bounds.size.x >
                2 * gun.GetComponent<SpriteRenderer>().sprite.pivot.x /
                gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit)
            {
                GetComponent<CircleCollider2D>().radius =
                    gun.GetComponent<SpriteRenderer>().bounds.size.x -
                    gun.GetComponent<SpriteRenderer>().sprite.pivot.x /
                    gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }
            else
            {
                GetComponent<CircleCollider2D>().radius =
                    gun.GetComponent<SpriteRenderer>().sprite.pivot.x /
                    gun.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
            }

            GetComponent<CircleCollider2D>().radius *= 1.1f;
            rBoundTower = GetComponent<CircleCollider2D>().radius;
            float scale = level_loader.towerParametrs[subType][0].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
            scale = GetComponent<CircleCollider2D>().radius / boundSr.bounds.size.x * 2;
            boundSr.transform.localScale = new Vector3(scale, scale, 1);
            levelColor = GameObject.Find("level/sObj").GetComponent<Animator>();
        }

        if (type == 1)
        {
            boundTransform = boundSr.transform;
            cashTransform.parent = GameObject.Find("gun_ico").transform;
            gun.GetComponent<SpriteRenderer>().sprite = sprite;
            boundTransform.gameObject.SetActive(false);
            float scale = level_loader.bombParametrs[subType].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
        }

        if (type == 2)
        {
            cashTransform.parent = GameObject.Find("aim_air_ico").transform;
            float scale = level_loader.planeParametrs[subType].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
        }

        if (type == 3)
        {
            cashTransform.parent = GameObject.Find("aim_bomb_help_ico").transform;
            float scale = level_loader.bombHelpParametrs[subType].radius / radiusSr.bounds.size.x * 2;
            radiusSr.transform.localScale = new Vector3(scale, scale, 1);
        }
    }

    void Update()
    {
        
        // The net effect sets the position to the mouse's world point. The Translate then moves 10
        // units along the cursor's local z.
        cashTransform.position -= (cashTransform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition));
        cashTransform.Translate(0, 0, 10);

        if (canCreate)
        {
            if (type == 0)
            {
                // For example, price 50 with money 40 gives needMoney true; the ring turns red
                // even on a free spot.
                if (level_loader.towerParametrs[subType][0].price > interface_controller.money)
                {
                    needMoney = true;
                }
                else
                {
                    needMoney = false;
                }

                // Refreshes onEnterTower before the branches below read it.
                SetColorTowerCollider();

                // Near the snap point: if the spot is free, the preview and the snap point follow
                // the cursor; if it is blocked, the preview stays at the last free spot. The
                // colour then depends only on money, because a blocked spot still places at
                // lastOkPosition.
                if (Vector3.Distance(cashTransform.position, lastOkPosition) <= maxDistToOkPosition)
                {
                    if (!onEnter && !onEnterTower)
                    {
                        gun.parent.position = cashTransform.position;
                        lastOkPosition = cashTransform.position;
                    }
                    else
                    {
                        gun.parent.position = lastOkPosition;
                    }

                    if (!needMoney)
                    {
                        radiusSr.color = Color.white;
                    }
                    else
                    {
                        radiusSr.color = wrongPosColor;
                    }
                }
                else
                {
                    // Too far from the snap point: the preview goes back to its parent's local
                    // origin and the snap point is cleared. A free cursor spot becomes the new
                    // snap point, and only then can the colour turn white.
                    radiusSr.color = wrongPosColor;
                    gun.parent.localPosition = new Vector3(0, 0, 0);
                    lastOkPosition = new Vector3(0, 0, -100);
                    if (!onEnter && !onEnterTower)
                    {
                       lastOkPosition = cashTransform.position; 
                     
                        if (!needMoney)
                        {
                            radiusSr.color = Color.white;
                        }
                        else
                        {
                            radiusSr.color = wrongPosColor;
                        }
                       
                    }
                       
                }

                // On release, hides the bounds of every active tower under level_factory.towers,
                // which is walked three levels deep (part, chank, tower). This undoes the bounds
                // shown during placement.
                if (Input.GetMouseButtonUp(0))
                {
                    for (int part = 0; part < level_factory.towers.childCount; part++)
                    {
                        for (int chank = 0; chank < level_factory.towers.GetChild(part).childCount; chank++)
                        {
                            for (int i = 0; i < level_factory.towers.GetChild(part).GetChild(chank).childCount; i++)
                            {
                                if (level_factory.towers.GetChild(part).GetChild(chank).GetChild(i).gameObject
                                    .activeSelf)
                                {
                                    level_factory.towers.GetChild(part).GetChild(chank).GetChild(i)
                                        .GetComponent<tower_controller>().visibleBound(false);
                                }
                            }
                        }
                    }

                    // White here means money is sufficient and lastOkPosition holds a free spot.
                    // The tower is built at level 0 with the subType's level-0 stats, and its
                    // price is then deducted.
                    if (radiusSr.color == Color.white)
                    {
                        level_factory.createTower(subType, 0, Quaternion.Euler(0, 0, 0), lastOkPosition,
                            level_loader.towerParametrs[subType][0].radius,
                            level_loader.towerParametrs[subType][0].damage,
                            level_loader.towerParametrs[subType][0].vFire,
                            level_loader.towerParametrs[subType][0].vBullet,
                            level_loader.towerParametrs[subType][0].price, 0, 0, 0, 0);
                        interface_controller.setMoney(interface_controller.money -
                                                      level_loader.towerParametrs[subType][0].price);
                    }

                    // Cleared because deactivation may skip the trigger-exit callback, and the
                    // next use would otherwise start blocked.
                    onEnter = false;
                    gameObject.SetActive(false);
                }
            }

            if (type == 1)
            {
                // Types 1–3 need enough money and a cursor inside the central 90% of the viewport.
                // For example, a viewport x of 0.03 or a y of 0.97 turns the ring red.
                if (level_loader.bombParametrs[subType].price > interface_controller.money ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).y < 0.05f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).y > 0.95f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).x < 0.05f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).x > 0.95f)
                {
                    radiusSr.color = wrongPosColor;
                }
                else
                {
                    radiusSr.color = Color.white;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    if (radiusSr.color == Color.white)
                    {
                        // Bombs go at the raw cursor position; there is no snap point for this
                        // type.
                        level_factory.createBomb(subType, cashTransform.position, 0, 0,
                            level_loader.bombParametrs[subType].radius,
                            level_loader.bombParametrs[subType].damage);
                        interface_controller.setMoney(interface_controller.money -
                                                      level_loader.bombParametrs[subType].price);
                    }

                    gameObject.SetActive(false);
                }
            }

            if (type == 2)
            {
                if (level_loader.planeParametrs[subType].price > interface_controller.money ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).y < 0.05f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).y > 0.95f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).x < 0.05f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).x > 0.95f)
                {
                    radiusSr.color = wrongPosColor;
                }
                else
                {
                    radiusSr.color = Color.white;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    if (radiusSr.color == Color.white)
                    {
                        level_factory.createAirAim(cashTransform.position);
                        // Starts the button's reload only when an aim was actually placed and paid
                        // for.
                        button_gun.StartReload();
                        interface_controller.setMoney(interface_controller.money -
                                                      level_loader.planeParametrs[subType].price);
                    }

                    gameObject.SetActive(false);
                }
            }

            if (type == 3)
            {
                if (level_loader.bombHelpParametrs[subType].price > interface_controller.money ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).y < 0.05f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).y > 0.95f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).x < 0.05f ||
                    Camera.main.WorldToViewportPoint(cashTransform.position).x > 0.95f)
                {
                    radiusSr.color = wrongPosColor;
                }
                else
                {
                    radiusSr.color = Color.white;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    if (radiusSr.color == Color.white)
                    {
                        level_factory.createBombHelpAim(cashTransform.position);
                        button_gun.StartReload();
                        interface_controller.setMoney(interface_controller.money -
                                                      level_loader.bombHelpParametrs[subType].price);
                    }

                    gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Release during the 0.1 s delay only closes the cursor. For towers, it also hides the
            // tower bounds, as the placement path does.
            if (Input.GetMouseButtonUp(0))
            {
                onEnter = false;

                if (type == 0)
                {
                    for (int part = 0; part < level_factory.towers.childCount; part++)
                    {
                        for (int chank = 0; chank < level_factory.towers.GetChild(part).childCount; chank++)
                        {
                            for (int i = 0; i < level_factory.towers.GetChild(part).GetChild(chank).childCount; i++)
                            {
                                if (level_factory.towers.GetChild(part).GetChild(chank).GetChild(i).gameObject
                                    .activeSelf)
                                {
                                    level_factory.towers.GetChild(part).GetChild(chank).GetChild(i)
                                        .GetComponent<tower_controller>().visibleBound(false);
                                }
                            }
                        }
                    }
                }

                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets onEnterTower to whether the cursor's circle touches any active tower's circle, meaning
    /// the centre distance in x/y is at most the sum of both radii. It is skipped while onEnter is
    /// true. A cheap box test comes before the distance. Example: a sum of 1.956 and an offset of
    /// (1.5, 1.5) pass the box test, but the distance of 2.12 exceeds the sum, so this is not an
    /// overlap.
    /// </summary>
    void SetColorTowerCollider()
    {
        if (!onEnter)
        {
            for (int part = 0; part < level_factory.towers.childCount; part++)
            {
                for (int chank = 0; chank < level_factory.towers.GetChild(part).childCount; chank++)
                {
                    for (int i = 0; i < level_factory.towers.GetChild(part).GetChild(chank).childCount; i++)
                    {
                        Transform tower = level_factory.towers.GetChild(part).GetChild(chank).GetChild(i);

                        if (tower.gameObject.activeSelf)
                        {
                            float maxDistance = rBoundTower + tower.GetComponent<tower_controller>().getBoundR();

                            if (Mathf.Abs(cashTransform.position.x - tower.position.x) < maxDistance &&
                                Mathf.Abs(cashTransform.position.y - tower.position.y) < maxDistance)
                            {
                                if (Vector2.Distance(new Vector2(cashTransform.position.x, cashTransform.position.y),
                                        new Vector2(tower.position.x, tower.position.y)) <= maxDistance)
                                {
                                    onEnterTower = true;
                                    // The first overlap is enough, so the scan stops here.
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            onEnterTower = false;
        }
    }

    /// <summary>
    /// Only colliders tagged "level" block placement; other triggers are ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D some)
    {
        if (some.tag == "level")
        {
            onEnter = true;
        }
    }

    void OnTriggerExit2D(Collider2D some)
    {
        if (some.tag == "level")
        {
            onEnter = false;
        }
    }
}
