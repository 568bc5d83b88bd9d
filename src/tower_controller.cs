/*
 * Runs a placed tower: it finds the nearest enemy in range, turns toward it and calls fire, and it
 * also tracks experience stars, level upgrades, selling, temporary bonuses and saving. Call init
 * first, because it sets up parenting, the bound, the radius prefab and the interface; then
 * setParameters fills in the stats, the experience values and the UI. Each frame, Update either
 * runs a search (every third frame) or attacks the current target, counts down timeShoot, keeps
 * the base and the UI upright, and checks clicks that open the shared tower_menu. Current damage
 * and vFire are always rebuilt from the base values damage0 and vFire0, plus the experience levels
 * and bonuses.
 */
using UnityEngine;

public class tower_controller : MonoBehaviour
{
    /// <summary>
    /// Radius of the tower's clickable and drawn bound in world units, computed in setupBound from
    /// the sprite and scaled by 1.1; it also sizes the interface and the experience highlight.
    /// </summary>
    protected float rBoundTower;

    /// <summary>
    /// Shot countdown in seconds; attackTarget calls fire only while it is at or below zero. This
    /// class only ever sets it to zero, so a delay between shots depends on code that raises it.
    /// </summary>
    protected float timeShoot;
    /// <summary>
    /// Null means no target, and Update then searches instead of attacking; attackTarget clears it
    /// when the target goes inactive or leaves range.
    /// </summary>
    protected Transform targetTransform;
    protected GameObject targetGameObject;
    protected enemies_controller targetController;

    /// <summary>
    /// Stored price, doubled in setParameters for levels above zero; deleteTower refunds half of
    /// it.
    /// </summary>
    protected int price;
    /// <summary>
    /// Attack range in world units; r and the fields derived from it below are set in
    /// setParameters.
    /// </summary>
    protected float r;
    protected float damage;
    protected float vFire;
    protected float vBullet;

    /// <summary>
    /// Square of r, so range checks can compare against sqrMagnitude without a square root.
    /// </summary>
    protected float sqR;
    /// <summary>
    /// Half-side of the square inscribed in the range circle (r·√2/2); any point with both offsets
    /// inside ±sqrR is surely within r, so the cheap box test needs no distance check to know this.
    /// For r = 10 it is about 7.07.
    /// </summary>
    protected float sqrR;

    /// <summary>
    /// Base damage and fire rate, recorded after SetWarParametrsWithAbility; every experience level
    /// or bonus reset rebuilds damage and vFire from these.
    /// </summary>
    protected float damage0;
    protected float vFire0;

    /// <summary>
    /// Fixed ceilings that the get*Amount methods divide by to give fractions for the stat bars.
    /// </summary>
    protected float maxSpeed = 10;
    protected float maxDamage = 6000;

    /// <summary>
    /// This tower's own transform, cached in init; setParameters and every later method use it, so
    /// init must run first.
    /// </summary>
    protected Transform cashTransform;

    //укороченное перечисление
    public bool isAirTypeTargetFind;
    public bool isShipTypeTargetFind;
    /// <summary>
    /// Index of the tower kind into level_factory.towers and level_loader.towerParametrs; type 1, 2
    /// and 3 also pick which tutorial hint setParameters shows.
    /// </summary>
    protected int type;
    /// <summary>
    /// Index of the upgrade level inside towerParametrs[type]; it caps the stars that can be earned
    /// at 2·(level+1).
    /// </summary>
    protected int level;
    //====================================

    private Transform bound;
    /// <summary>
    /// The inner sprite of the radius prefab, found as "radius/radius" under the tower; its parent
    /// carries the Animator whose "show" flag plays the placing and removing animation.
    /// </summary>
    public Transform radius;
    public Sprite fullSprite;
    /// <summary>
    /// Shared by all towers and looked up once in init; Unity's null check is true again after the
    /// object is destroyed, so a new scene looks it up afresh.
    /// </summary>
    private static tower_menu towerMenu;
    private bool isSetupRadius; //для того, чтобы башни в уровне строились с корректным радиусом обзора.

    /// <summary>
    /// Turning speed in degrees per second, passed to Quaternion.RotateTowards; at 180 a half turn
    /// takes one second.
    /// </summary>
    private float rotateSpeed = 180;
    /// <summary>
    /// The integer values of Damage and Speed are what UpdateXpLevel receives; ActivateBonus
    /// responds only to Speed and Damage, and DeActivateBonus also handles All.
    /// </summary>
    public enum Bonuses
    {
        Damage,
        Speed,
        All,
        Addition,
        Level
    };

    public System.Collections.Generic.List<GameObject> effects;

    //параметры интерфейса, и прочее
    public UnityEngine.UI.Text nameTower;
    public Transform towerBase;
    /// <summary>
    /// World z-angle of the base, taken from the prefab in init; Update writes it back each frame,
    /// so the base stays still while the parent turret turns.
    /// </summary>
    protected float angTowerBase;

    //опыт и прочее 
    protected int starsCurrent = 0;  //уровень опыта
    protected int maxStars = 0; //число возможныех повышений опыта

    /// <summary>
    /// Number of stars spent on damage and on speed; stars minus their sum gives the upgrades still
    /// available.
    /// </summary>
    protected int levelXpDamage = 0;
    protected int levelXpSpeed = 0;
    /// <summary>
    /// Each spent star adds 5% to the base value, without compounding: three damage stars give
    /// damage0·1.15.
    /// </summary>
    protected float percentIncreaseForOneXpUpdate = 5; //увеличение статы на 5%

    protected float expirienceCurrent; //текущий опыт
    protected float maxExpirience = 0; //максимальный опыт

    //интерфейс башни.
    public TowerInterfaceController towerInterface;
    private Transform towerInterfaceTransform;

    //игра в моментах   
    protected GameObject xpCanArea; //обводка, которая сигнализирует, можно ли сейчас усилить башню
    private Transform xpCanAreaTransform;

    protected bool isOnlyDamageXpUpdate; //то что остлось при установке меньшего количества башень.

    public GameObject handAdvice;


    /// <summary>
    /// Search throttle: searchTarget does its scan only when rateCountSearch equals
    /// rateCountSearch0 and then cycles the counter 2→0→1→2, so with no target the enemy lists are
    /// scanned every third frame.
    /// </summary>
    private int rateCountSearch0 = 2;
    private int rateCountSearch = 2;
    private Transform currentSearchTransform;
    /// <summary>
    /// Per-search state: minSearch starts at sqR, so only enemies closer than r can be picked;
    /// distSearch holds the squared distance of the candidate under test.
    /// </summary>
    private float minSearch;
    private float distSearch;
    protected float deltaX;
    protected float deltaY;

    /// <summary>
    /// Negated bounds for the symmetric box tests, set at the end of setParameters.
    /// </summary>
    protected float antiSqrR;
    protected float antiR;

    private float angAttackTarget;
    private float deltaAng;
    /// <summary>
    /// Aim tolerance in degrees: within ±3 the turret snaps to the exact angle and may fire;
    /// outside that range it keeps turning.
    /// </summary>
    private float angPogr = 3;
    private float antiAngPogr = -3;

    /// <summary>
    /// Degrees per radian: the integer 360/2 gives 180, then divided by π gives about 57.2958.
    /// </summary>
    protected float radDeg = 360 / 2 / Mathf.PI;

    private float targetDeltaX;
    private float targetDeltaY;

    /// <summary>
    /// World-space point of the last left click, used by OnMouseDownNoCollider for its hit test.
    /// </summary>
    private Vector3 mousePosNoCollider;

    //множество параметров
    public virtual void setParameters(Quaternion rotation, Vector3 pos,
        float r, float damage, float vFire, float vBullet, int price,
        int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience)
    {
        // Called after init with the level's stats and any carried-over experience; it sets range,
        // base stats, price, placement, radius scale, experience UI and first-time hints, and it
        // must finish before the tower is safe to update.
        this.r = r;
        this.damage = damage;
        this.vFire = vFire;
        this.vBullet = vBullet;
        this.price = price;

        // Both range forms are derived here; for r = 10, sqR is 100 and sqrR is about 7.07.
        sqR = r * r;
        sqrR = Mathf.Sqrt(2) / 2 * r;

        // This hook runs before damage0 and vFire0 are captured, so whatever it changes becomes
        // part of the base that experience and bonuses scale.
        SetWarParametrsWithAbility();

        vFire0 = this.vFire;
        damage0 = this.damage;

        // Upgraded towers store double their listed price, so deleteTower's half refund returns
        // the full listed price: a level 1 listed at 100 stores 200 and refunds 100, while a level
        // 0 at 100 refunds 50.
        if (level > 0)
        {
            this.price *= 2;
        }

        // Z is forced to 0 so the tower sits on the gameplay plane whatever z the caller passes.
        cashTransform.position = new Vector3(pos.x, pos.y, 0);
        cashTransform.rotation = rotation;

        // The turret takes the passed rotation, so the base is reset to its saved angle, and the
        // interface and highlight to zero rotation, to keep them from turning with it.
        towerBase.rotation = Quaternion.Euler(0, 0, angTowerBase);
        if (towerInterface != null)
        {
            towerInterfaceTransform = towerInterface.transform;
            towerInterfaceTransform.rotation = Quaternion.Euler(0, 0, 0);

            xpCanAreaTransform = xpCanArea.transform;
            xpCanAreaTransform.rotation = Quaternion.Euler(0, 0, 0);
        }
       

        // A freshly set tower may fire on its first aligned frame.
        timeShoot = 0;
        // The radius sprite is scaled only the first time this instance is set up; isSetupRadius
        // blocks later rescaling.
        if (!isSetupRadius)
        {
            setupRadius();
        }
        nameTower.GetComponent<Localization>().Init();

        //данные по опыту и прочему
        this.levelXpSpeed = levelXpSpeed;
        this.levelXpDamage = levelXpDamage;
        this.starsCurrent = starsCurrent;
        expirienceCurrent = expirience;
        // The star threshold doubles with each star: with a base experience of 50 for this level,
        // 0 stars need 50, 1 needs 100 and 2 need 200.
        maxExpirience = Mathf.Pow(2, starsCurrent) * level_loader.towerParametrs[type][level].expirience;
        // Two stars per defined level: a type with 4 levels allows up to 8.
        maxStars = level_loader.towerParametrs[type].Count * 2;

        // Restores the effect of spent stars on top of the new base; for example, 2 speed stars
        // turn vFire0 = 1.5 into 1.65.
        this.damage = damage0 * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100);
        this.vFire = vFire0 * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100);

        if (towerInterface != null)
        {
            towerInterface.SetMaxParametrs(maxStars, maxExpirience);
            towerInterface.SetCurrentParametrs(starsCurrent, expirience);
            // The highlight shows when more stars have been earned than spent on damage and speed.
            if (starsCurrent > levelXpDamage + levelXpSpeed)
            {
                xpCanArea.SetActive(true);
            }
        }
        // Clears any doubled bonus state by rebuilding both stats from the base values just
        // computed.
        DeActivateBonus(Bonuses.All);
        gameObject.SetActive(true);

        // Resets the radius Animator's "show" flag, which updateLevel and deleteTower set to true.
        radius.parent.GetComponent<Animator>().SetBool("show", false);//при ошибке в start генератора повторная анимация при установке

        // The hint appears only when the menu hint has not been shown and neither the autosave nor
        // the unlock-level key exists. Every child of the lesson panel is hidden, one child is
        // shown, and the key is stored, so this runs at most once.
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceOpenMenuTowerGameScene) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            //------подсказка по багласам-----
            if (handAdvice != null)
            {
                handAdvice.SetActive(true);
            }

            //------подсказка по начальному меню----
            Transform lessonPanel = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
            if (lessonPanel != null)
            {
                // All lesson children are hidden first, so only the chosen hint is visible.
                for (int i = 0; i < lessonPanel.childCount; i++)
                {
                    lessonPanel.GetChild(i).gameObject.SetActive(false);
                }
                //установка подсказки для башен----------------------
                lessonPanel.GetChild(10).gameObject.SetActive(true);
                // Stores the key that blocks this hint on later placements.
                PrefManager.SetPref(PrefManager.IsShowAdviceOpenMenuTowerGameScene, 1);
                //----------------------------------------------------
            }
        }

        // Same once-only hint pattern as above, keyed to type 1 with its own key and lesson child.
        if (type == 1 && !PrefManager.HasPref(PrefManager.IsShowAdviceTower1GameScene) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            //------подсказка по начальному меню----
            Transform lessonPanel = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
            if (lessonPanel != null)
            {
                for (int i = 0; i < lessonPanel.childCount; i++)
                {
                    lessonPanel.GetChild(i).gameObject.SetActive(false);
                }
                //установка подсказки для башен----------------------
                lessonPanel.GetChild(7).gameObject.SetActive(true);
                PrefManager.SetPref(PrefManager.IsShowAdviceTower1GameScene, 1);
                //----------------------------------------------------
            }
        }

        // Same once-only hint pattern for type 2, with its own key and lesson child.
        if (type == 2 && !PrefManager.HasPref(PrefManager.IsShowAdviceTower2GameScene) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            //------подсказка по начальному меню----
            Transform lessonPanel = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
            if (lessonPanel != null)
            {
                for (int i = 0; i < lessonPanel.childCount; i++)
                {
                    lessonPanel.GetChild(i).gameObject.SetActive(false);
                }
                //установка подсказки для башен----------------------
                lessonPanel.GetChild(8).gameObject.SetActive(true);
                PrefManager.SetPref(PrefManager.IsShowAdviceTower2GameScene, 1);
                //----------------------------------------------------
            }
        }

        // Same once-only hint pattern for type 3, with its own key and lesson child.
        if (type == 3 && !PrefManager.HasPref(PrefManager.IsShowAdviceTower3GameScene) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            //------подсказка по начальному меню----
            Transform lessonPanel = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
            if (lessonPanel != null)
            {
                for (int i = 0; i < lessonPanel.childCount; i++)
                {
                    lessonPanel.GetChild(i).gameObject.SetActive(false);
                }
                //установка подсказки для башен----------------------
                lessonPanel.GetChild(9).gameObject.SetActive(true);
                PrefManager.SetPref(PrefManager.IsShowAdviceTower3GameScene, 1);
                //----------------------------------------------------
            }
        }


        // Negated bounds are set last, from the r and sqrR computed above.
        antiR = -r;
        antiSqrR = -sqrR;
    }

    //Изменены параметры
    protected virtual void SetWarParametrsWithAbility()
    {
        //Этот функционал уже задается в наследнике.
    }

    //радиус работы не менят
    public virtual void init(int type, int level)
    {
        //создание связи между контроллером и трансформом
        cashTransform = transform;

        // Towers are grouped in the hierarchy by type and then by level under
        // level_factory.towers, so that child must already exist.
        cashTransform.parent = level_factory.towers.GetChild(type).GetChild(level);

        // Type and level are stored before setupBound and CreateInterface run, and setParameters
        // later uses them to index level_loader.towerParametrs.
        timeShoot = 0;

        this.type = type;
        this.level = level;

        // Adds the radius prefab under the tower at the tower's x and y, keeping the prefab's own
        // z; setupRadius later finds its inner "radius" child.
        GameObject tempRadius = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/interface/game/radius"));
        tempRadius.transform.SetParent(cashTransform);
        tempRadius.transform.position = new Vector3(cashTransform.position.x, cashTransform.position.y, tempRadius.transform.position.z);
        tempRadius.name = "radius";

        // setupBound must run before CreateInterface, because the interface and the highlight
        // scale from rBoundTower.
        setupBound();
        // The Tower_menu lookup happens only while the static reference is empty, so one search
        // serves every tower.
        if (towerMenu == null)
        {
            towerMenu = GameObject.Find("Tower_menu").GetComponent<tower_menu>();
        }

        // Saves the base's starting angle before any turret rotation, for setParameters and Update
        // to restore.
        angTowerBase = towerBase.eulerAngles.z;

        // Virtual, so a subclass can build a different interface or none; towerInterface then
        // stays null, and most UI code checks it before use.
        CreateInterface();
    }

    /// <summary>
    /// Creates the interface and the "can level up" highlight as children centered on the tower,
    /// each keeping its prefab z. The interface scale is 1.1·rBoundTower/70, so rBoundTower = 70
    /// gives 1.1. The highlight is scaled so its sprite width equals 1.1 times the bound diameter.
    /// </summary>
    protected virtual void CreateInterface()
    {
        //интерфейс башни
        GameObject tempTowerInterface = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/interface/game/Tower Interface"));
        // Parenting uses the transform's parent property, so the prefab's world pose is kept and
        // localPosition is then reset to the tower's center.
        towerInterface = tempTowerInterface.GetComponent<TowerInterfaceController>();
        tempTowerInterface.transform.parent = cashTransform;
        tempTowerInterface.transform.localPosition = new Vector3(0, 0, tempTowerInterface.transform.position.z);
        float towerInterfaceScale = 1.1f * rBoundTower / 70;
        tempTowerInterface.transform.localScale = new Vector3(towerInterfaceScale, towerInterfaceScale, 1);

        //обавка сигнализации
        xpCanArea = (GameObject)GameObject.Instantiate(Resources.Load("prefabs/interface/game/Area XP Level Up"));
        xpCanArea.transform.parent = cashTransform;
        xpCanArea.transform.localPosition = new Vector3(0, 0, xpCanArea.transform.position.z);

        // Dividing the bound diameter by the sprite width gives a scale that makes the sprite span
        // the bound: rBoundTower 1.5 and a sprite 1 unit wide give 3, then ×1.1.
        float xpCanAreaScale = rBoundTower / xpCanArea.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 2;
        xpCanArea.transform.localScale = new Vector3(1.1f * xpCanAreaScale, 1.1f * xpCanAreaScale, 1);
    }

    /// <summary>
    /// Each frame: targeting and timers run only while GameParametrs.ISPLAY is set, but click
    /// checking runs every frame.
    /// </summary>
    protected virtual void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            // A tower has one target at a time: searching stops once a target is held, and starts
            // again when attackTarget clears it.
            if (targetTransform == null)
            { searchTarget(); }
            else
            { attackTarget(); }
            // The countdown is placed after the attack step, so a shot fired this frame starts its
            // cooldown one frame later.
            timeShootUpdate();
            // Keeps the base's world angle fixed, undoing the rotation it takes from the turning
            // turret.
            towerBase.rotation = Quaternion.Euler(0, 0, angTowerBase);

            // Keeps the interface and the highlight level on screen, so they don't turn with the
            // turret.
            if (towerInterface != null)
            {
                xpCanAreaTransform.rotation = Quaternion.Euler(0, 0, 0);
                towerInterfaceTransform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }
        // Called outside the ISPLAY check, so clicks are still hit-tested while play is halted;
        // that method runs its own menu and time-scale checks.
        OnMouseDownNoCollider();
    }


    //опыт для увеличения характеристик башни------------------------------------------------
    public virtual void CountExpirience(float damage)
    {
        // Experience builds only below every cap: 12 stars in total, two per defined level, and
        // 2·(level+1) for the current level; for example, a level 0 tower stops at 2 stars until
        // it is upgraded. The passed damage is added as experience.
        if ((starsCurrent < 12) && (starsCurrent < maxStars) && (starsCurrent < 2 * (level + 1)))
        {
            expirienceCurrent += damage;
            // The threshold is strictly greater than the limit, and any excess is lost: with a
            // threshold of 50, a total of 55 gives a star and restarts at 0, not at 5.
            if (expirienceCurrent > maxExpirience)
            {
                expirienceCurrent = 0;
                if (starsCurrent < maxStars)
                {
                    starsCurrent++;
                    // The next threshold doubles; with base 50, going from 1 to 2 stars raises it
                    // from 100 to 200.
                    maxExpirience = Mathf.Pow(2, starsCurrent) * level_loader.towerParametrs[type][level].expirience;
                    if (towerInterface != null)
                    {
                        towerInterface.SetMaxParametrs(maxStars, maxExpirience);
                    }
                    // A new star is always unspent at this moment, so the highlight turns on.
                    xpCanArea.SetActive(true);

                    //------подсказка по увеличениб характерисиик
                    if (!PrefManager.HasPref(PrefManager.IsShowAdviceTowerUpXpGameScene) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
                    {
                        //------подсказка по начальному меню----
                        Transform lessonPanel = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
                        if (lessonPanel != null)
                        {
                            for (int i = 0; i < lessonPanel.childCount; i++)
                            {
                                lessonPanel.GetChild(i).gameObject.SetActive(false);
                            }
                            //установка подсказки для башен----------------------
                            lessonPanel.GetChild(2).gameObject.SetActive(true);
                            PrefManager.SetPref(PrefManager.IsShowAdviceTowerUpXpGameScene, 1);
                            //----------------------------------------------------
                        }
                    }

                    // Lets the shared tower menu update its level-up state after a star is gained.
                    towerMenu.IsCanXpLevelUpdate();
                }
            }

            // Sends the current stars and experience to the interface after every counted hit,
            // whether or not a star was gained.
            if (towerInterface != null)
                towerInterface.SetCurrentParametrs(starsCurrent, expirienceCurrent);
        }
    }

    //таймер стрельбы-------------------------------------------------------
    protected virtual void timeShootUpdate()
    {
        // Counts down by frame time and stops once at or below zero; it can go slightly negative,
        // which attackTarget still treats as ready.
        if (timeShoot > 0)
        { timeShoot -= Time.deltaTime; }
    }

    //Функционал поиска и атаки целей
    protected virtual void searchTarget()
    {
        // Two passes: the first looks only in the inscribed square (±sqrR), so anything found
        // there is surely in range. The second runs only when the first finds nothing and widens
        // to the bounding square (±r), relying on minSearch = sqR to reject corners outside the
        // circle. Tanks are always scanned, while ships and planes are scanned only when their
        // flags are set.
        if (rateCountSearch0 == rateCountSearch)
        {
            //search tanks
            minSearch = sqR;//limit search in trigger
            // Lists are walked from the end; tank entries are null-checked before use.
            for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
            {
                if (tank_controller.currentTanks[i] != null)
                {
                    currentSearchTransform = tank_controller.currentTanks[i];

                    deltaX = currentSearchTransform.position.x - cashTransform.position.x;
                    deltaY = currentSearchTransform.position.y - cashTransform.position.y;

                    // The cheap axis test comes first, and the squared distance is computed only
                    // for candidates inside the box.
                    if (deltaX < sqrR && deltaX > antiSqrR && deltaY < sqrR && deltaY > antiSqrR)
                    {
                        distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                        // The nearest candidate across all three lists wins, because minSearch
                        // carries over from one list to the next.
                        if (distSearch < minSearch)
                        {
                            minSearch = distSearch;
                            targetTransform = currentSearchTransform;
                        }
                    }
                }
            }
            //search ship
            if (isShipTypeTargetFind)
            {
                // Ships are considered only for towers with isShipTypeTargetFind set.
                for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
                {
                    currentSearchTransform = ship_controller.currentShips[i];

                    deltaX = currentSearchTransform.position.x - cashTransform.position.x;
                    deltaY = currentSearchTransform.position.y - cashTransform.position.y;

                    if (deltaX < sqrR && deltaX > antiSqrR && deltaY < sqrR && deltaY > antiSqrR)
                    {
                        distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                        if (distSearch < minSearch)
                        {
                            minSearch = distSearch;
                            targetTransform = currentSearchTransform;
                        }
                    }
                }
            }
            //search plane
            if (isAirTypeTargetFind)
            {
                // Planes are considered only for towers with isAirTypeTargetFind set.
                for (int i = plane_controller.currentPlanes.Count - 1; i >= 0; i--)
                {
                    currentSearchTransform = plane_controller.currentPlanes[i];

                    deltaX = currentSearchTransform.position.x - cashTransform.position.x;
                    deltaY = currentSearchTransform.position.y - cashTransform.position.y;

                    if (deltaX < sqrR && deltaX > antiSqrR && deltaY < sqrR && deltaY > antiSqrR)
                    {
                        distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                        if (distSearch < minSearch)
                        {
                            minSearch = distSearch;
                            targetTransform = currentSearchTransform;
                        }
                    }
                }
            }
            //second search
            if (targetTransform == null)
            {
                //search tanks
                for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
                {
                    // The second pass keeps the minSearch left by the first, still sqR because
                    // nothing was found, so only enemies closer than r qualify.
                    if (tank_controller.currentTanks[i] != null)
                    {
                        currentSearchTransform = tank_controller.currentTanks[i];

                        deltaX = currentSearchTransform.position.x - cashTransform.position.x;
                        deltaY = currentSearchTransform.position.y - cashTransform.position.y;

                        // This box has half-side r: an enemy at offset (8, 8) with r = 10 passes
                        // the box, but its squared distance of 128 is above 100, so it is
                        // rejected.
                        if (deltaX < r && deltaX > antiR && deltaY < r && deltaY > antiR)
                        {
                            distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                            if (distSearch < minSearch)
                            {
                                minSearch = distSearch;
                                targetTransform = currentSearchTransform;
                            }
                        }
                    }
                }
                //search ship
                if (isShipTypeTargetFind)
                {
                    for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
                    {
                        currentSearchTransform = ship_controller.currentShips[i];

                        deltaX = currentSearchTransform.position.x - cashTransform.position.x;
                        deltaY = currentSearchTransform.position.y - cashTransform.position.y;

                        if (deltaX < r && deltaX > antiR && deltaY < r && deltaY > antiR)
                        {
                            distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                            if (distSearch < minSearch)
                            {
                                minSearch = distSearch;
                                targetTransform = currentSearchTransform;
                            }
                        }
                    }
                }
                //search plane
                if (isAirTypeTargetFind)
                {
                    for (int i = plane_controller.currentPlanes.Count - 1; i >= 0; i--)
                    {
                        currentSearchTransform = plane_controller.currentPlanes[i];

                        deltaX = currentSearchTransform.position.x - cashTransform.position.x;
                        deltaY = currentSearchTransform.position.y - cashTransform.position.y;

                        if (deltaX < r && deltaX > antiR && deltaY < r && deltaY > antiR)
                        {
                            distSearch = (cashTransform.position - currentSearchTransform.position).sqrMagnitude;
                            if (distSearch < minSearch)
                            {
                                minSearch = distSearch;
                                targetTransform = currentSearchTransform;
                            }
                        }
                    }
                }
            }
            //set target
            if (targetTransform != null)
            {
                // The GameObject and enemies_controller are cached once per new target, so
                // attackTarget can check activeSelf without looking them up each frame.
                targetGameObject = targetTransform.gameObject;
                targetController = targetTransform.GetComponent<enemies_controller>();
            }
        }

        // The counter advances every call, even when the scan was skipped, which gives the
        // every-third-frame cadence.
        rateCountSearch++;
        if (rateCountSearch > rateCountSearch0)
        {
            rateCountSearch = 0;
        }
    }

    /// <summary>
    /// Drops the target when it is deactivated. Inside the inscribed square it aims and may fire
    /// with no distance math; outside that square it computes the squared distance and drops the
    /// target beyond r, and otherwise aims the same way.
    /// </summary>
    protected virtual void attackTarget()
    {
        // Enemies are deactivated rather than destroyed here, so an inactive object means the
        // target is gone; clearing the transform sends Update back to searchTarget.
        if (!targetGameObject.activeSelf)
        {
            targetTransform = null;
        }
        else
        {
            // The offsets are computed fresh each frame because both the target and the tower's
            // position may have changed.
            targetDeltaX = targetTransform.position.x - cashTransform.position.x;
            targetDeltaY = targetTransform.position.y - cashTransform.position.y;

            // Fast path: inside the inscribed square the target is surely in range, so no distance
            // is computed.
            if (targetDeltaX > antiSqrR && targetDeltaX < sqrR && targetDeltaY > antiSqrR && targetDeltaY < sqrR)
            {
                // Atan2 gives −180..180 degrees, shifted to 0..360 so it matches eulerAngles.z; a
                // target straight below gives −90, which becomes 270.
                angAttackTarget = Mathf.Atan2(targetDeltaY, targetDeltaX) * radDeg;
                if (angAttackTarget < 0) angAttackTarget += 360;

                // A plain difference of two 0..360 angles: a heading of 359 with a target at 1
                // gives 358, which takes the turning branch; RotateTowards takes the short way and
                // lands on 1, after which the difference is near zero.
                deltaAng = cashTransform.eulerAngles.z - angAttackTarget;

                // Outside ±3 degrees the turret turns at most rotateSpeed·deltaTime degrees this
                // frame, which is 3 degrees at 60 fps.
                if (deltaAng > angPogr || deltaAng < antiAngPogr)
                {
                    cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, Quaternion.Euler(0, 0, angAttackTarget), rotateSpeed * Time.deltaTime);
                }
                else
                {
                    // Within tolerance, the turret snaps exactly onto the target.
                    cashTransform.rotation = Quaternion.Euler(0, 0, angAttackTarget);
                }
                //to fire
                if (timeShoot <= 0 && deltaAng < angPogr && deltaAng > antiAngPogr)
                {
                    // Fires only when the cooldown has run out and the angle measured before this
                    // frame's turn was within ±3 degrees.
                    fire();
                }
            }
            else if ((cashTransform.position - targetTransform.position).sqrMagnitude > sqR)
            {
                // Beyond r the target is released, and the next frames search again.
                targetTransform = null;
            }
            else//еще и расстояние < r
            {
                // The target lies between the inscribed square and the circle: same aiming and
                // firing as the fast path.
                angAttackTarget = Mathf.Atan2(targetDeltaY, targetDeltaX) * radDeg;
                if (angAttackTarget < 0) angAttackTarget += 360;

                deltaAng = cashTransform.eulerAngles.z - angAttackTarget;

                if (deltaAng > angPogr || deltaAng < antiAngPogr)
                {
                    cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, Quaternion.Euler(0, 0, angAttackTarget), rotateSpeed * Time.deltaTime);
                }
                else
                {
                    cashTransform.rotation = Quaternion.Euler(0, 0, angAttackTarget);
                }
                //to fire
                if (timeShoot <= 0 && deltaAng < angPogr && deltaAng > antiAngPogr)
                {
                    fire();
                }
            }
        }
    }

    /// <summary>
    /// Empty here; tower kinds put their shot in an override.
    /// </summary>
    protected virtual void fire()
    { }

    /// <summary>
    /// Reads the tower's "sprite" child and sizes the "bound" child to a circle around the pivot;
    /// both children must exist in the prefab.
    /// </summary>
    private void setupBound()
    {
        // The sprite is read into the public fullSprite field, so other code sees the tower's full
        // image after init.
        fullSprite = cashTransform.Find("sprite").GetComponent<SpriteRenderer>().sprite;

        //связь с границей
        bound = cashTransform.Find("bound");

        //поиск границы
        if (fullSprite.bounds.size.x > 2 * fullSprite.pivot.x / fullSprite.pixelsPerUnit)
            rBoundTower = fullSprite.bounds.size.x - fullSprite.pivot.x / fullSprite.pixelsPerUnit;
        else
            rBoundTower = fullSprite.pivot.x / fullSprite.pixelsPerUnit;

        //дополнительно скейлим из перфекционизма)
        rBoundTower *= 1.1f;

        //масштабирование границы
        float boundScale = rBoundTower / bound.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 2;
        // Scales the bound so its sprite's width equals 2·rBoundTower. For example, a sprite 2
        // units wide with its pivot 0.5 units from the left edge gives the larger side, 1.5, which
        // becomes 1.65 after ×1.1; a 1-unit bound sprite is then scaled to 3.3.
        bound.localScale = new Vector3(boundScale, boundScale, 1);
    }

    /// <summary>
    /// Sizes the radius circle so its sprite's width equals the attack diameter: r = 3 with a
    /// sprite 1 unit wide gives scale 6. r must already be set, so this runs only from
    /// setParameters.
    /// </summary>
    private void setupRadius()
    {
        //задание радиуса
        radius = cashTransform.Find("radius").Find("radius");
        //на случай ошибки в генерации
        radius.gameObject.SetActive(true);
        // Re-activating the radius sprite undoes any earlier deactivation before it is measured
        // and shown.
        Sprite tempSprite = radius.GetComponent<SpriteRenderer>().sprite;
        float radiusScale = r / tempSprite.bounds.size.x * 2;

        radius.localScale = new Vector3(radiusScale, radiusScale, 1);

        // The flag keeps later setParameters calls on this instance from rescaling.
        isSetupRadius = true;
    }

    //используется тут и в tower_menu
    public void visibleBound(bool visible)
    {
        // Shows or hides the bound outline; bound is set only in setupBound, so init must have
        // run.
        bound.gameObject.SetActive(visible);
    }

    //Интерфейс опыта и прочего------------------------------
    //можно узнать можно ли еще будет вкачать опыт
    public bool IsCanXpUpdate()
    {
        // Returns true only for towers with an interface that have unspent stars, and it syncs the
        // highlight with the result; towers without an interface always return false and leave the
        // highlight alone.
        if (towerInterface != null)
        {
            //прокачка башни доступна только по опыту
            if (starsCurrent > levelXpDamage + levelXpSpeed)
            {
                xpCanArea.SetActive(true);
                return true;
            }
            else
            {
                xpCanArea.SetActive(false);
            }
        }
        return false;
    }

    //интерфейс передачи опыта
    public int GetLevelXpCurrentStar()
    {
        // Number of stars earned, spent or not.
        return starsCurrent;
    }

    public int GetLevelXpDamage()
    {
        return this.levelXpDamage;
    }

    public int GetLevelXpSpeed()
    {
        return this.levelXpSpeed;
    }

    //---------------------------------------------------------

    public float getBoundR()
    {
        return this.rBoundTower;
    }

    public float GetR()
    {
        return r;
    }

    public float GetSqR()
    {
        return sqR;
    }

    public int getPrice()
    {
        return price;
    }
    //методы, которые будут перегружены. Для отображения долей характеристик-------------------------------------------
    public virtual float getLevelAmount()
    {
        // Level as a fraction of the top level: with 4 levels, level 2 gives 2/3.
        return ((float)level) / (level_loader.towerParametrs[type].Count - 1);
    }

    public virtual float getDamageAmount()
    {
        // Current damage (bonuses and experience included) against the fixed ceiling: 1500 gives
        // 0.25.
        return damage / maxDamage;
    }

    public virtual float getSpeedAmount()
    {
        // Current fire rate against the ceiling of 10: 2.5 gives 0.25.
        return vFire / maxSpeed;
    }

    public virtual float getDamage0Amount()
    {
        // Base values without experience or bonuses, for comparison against the current bars.
        return damage0 / maxDamage;
    }

    public virtual float getSpeed0Amount()
    {
        return vFire0 / maxSpeed;
    }

    public virtual float getLevelUpdateAmount()
    {
        // The next level's fraction, or 0 when the tower is already at its top level.
        if ((level + 1) < level_loader.towerParametrs[type].Count)
        {
            return ((float)(level + 1)) / (level_loader.towerParametrs[type].Count - 1);
        }
        else return 0;
    }

    public virtual float getDamageUpdateAmount()
    {
        if ((level + 1) < level_loader.towerParametrs[type].Count)
        {
            // The next level's listed damage times this tower's current damage-star multiplier, as
            // a fraction of maxDamage; 0 at the top level.
            return level_loader.towerParametrs[type][level + 1].damage * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100) / maxDamage;
        }
        else return 0;
    }

    public virtual float getSpeedUpdateAmount()
    {
        if ((level + 1) < level_loader.towerParametrs[type].Count)
        {
            // Same as above for fire rate: the next level's vFire with the speed-star multiplier,
            // over maxSpeed.
            return level_loader.towerParametrs[type][level + 1].vFire * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100) / maxSpeed;
        }
        else
            return 0;
    }

    public virtual int getUpdatePrice()
    {
        // The next level's listed price, or 0 at the top level; updateLevel charges this amount.
        if (level_loader.towerParametrs[type].Count > (level + 1))
            return level_loader.towerParametrs[type][level + 1].price;
        else
            return 0;
    }
    //============================================================
    //функции с башней
    //для открытия меню
    protected void OnMouseDownNoCollider()
    {
        // Hit-tests clicks without a collider. Nothing happens while a game, win, lose or bonus
        // menu is shown, while time is stopped, or while a gun icon or special bonus is active.
        if (!game_menu_interface.isGameMenuActive && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive && Time.timeScale != 0
            && !GunIcoController2_0.isSomeIcoActive && !SpecialBonusButton.isSomeBonusActive)
        {
            // Acts only on the frame the left button goes down, so a held button selects once.
            if (Input.GetMouseButtonDown(0))
            {
                // Only x and y of the converted point are used below, so the camera's z in it does
                // not matter.
                mousePosNoCollider = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // While the menu's show flag is set, clicks to the right of 30% of the viewport
                // width are left alone.
                if (towerMenu.GetComponent<Animator>().GetBool("show") && Camera.main.WorldToViewportPoint(mousePosNoCollider).x > 0.3f)
                { }
                else
                {



                    // Cheap axis checks first; the exact round test below runs only for clicks
                    // inside the bounding box of the bound circle.
                    if (Mathf.Abs(cashTransform.position.y - mousePosNoCollider.y) < rBoundTower)
                    {
                        if (Mathf.Abs(cashTransform.position.x - mousePosNoCollider.x) < rBoundTower)
                        {
                            // The distance is measured in 2D, so z is ignored; points exactly on
                            // the edge count as hits.
                            if (Vector2.Distance(new Vector2(cashTransform.position.x, cashTransform.position.y), new Vector2(mousePosNoCollider.x, mousePosNoCollider.y)) <= rBoundTower)
                            {
                                if (towerInterface != null)
                                {
                                    // The interface opens only when a different tower was
                                    // selected, so re-clicking the selected tower doesn't replay
                                    // it; the first click also hides the hand hint.
                                    if (towerMenu.tower != this)
                                    {
                                        if (handAdvice != null)
                                        {
                                            handAdvice.SetActive(false);
                                        }

                                        towerInterface.Open();
                                    }
                                }
                                // Selects this tower in the menu whether or not it has an
                                // interface or was already selected.
                                towerMenu.setTower(this, isOnlyDamageXpUpdate);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unity's collider-based click path; it runs the same selection as OnMouseDownNoCollider, but
    /// skips the gun icon and bonus checks and the hit test.
    /// </summary>
    void OnMouseDown()
    {
        if (!game_menu_interface.isGameMenuActive && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive && Time.timeScale != 0)
        {
            if (towerInterface != null)
            {
                if (towerMenu.tower != this)
                    towerInterface.Open();
            }
            towerMenu.setTower(this, isOnlyDamageXpUpdate);
        }
    }

    /// <summary>
    /// Selects the tower and opens its interface with no animation; updateLevel calls it on the
    /// replacement tower.
    /// </summary>
    public void CallTowerMenuAfterUpdate()
    {
        if (!game_menu_interface.isGameMenuActive && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive && Time.timeScale != 0)
        {
            towerMenu.setTower(this, isOnlyDamageXpUpdate);
            if (towerInterface != null)
                towerInterface.OpenNoAnimation();
        }
    }

    /// <summary>
    /// Takes the integer value of Bonuses.Damage or Speed; other values change nothing. The stat is
    /// rebuilt from its base, so an active doubling from ActivateBonus is replaced by the new star
    /// multiplier. Callers check IsCanXpUpdate, since no star count is checked here.
    /// </summary>
    public void UpdateXpLevel(int bonus)
    {
        switch (bonus)
        {
            case (int)Bonuses.Damage:
                {
                    levelXpDamage++;
                    this.damage = damage0 * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100);
                    break;
                }

            case (int)Bonuses.Speed:
                {
                    levelXpSpeed++;
                    this.vFire = vFire0 * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100);
                    break;
                }
        }
    }

    /// <summary>
    /// Does nothing at the top level or when money is short. Otherwise it charges the next level's
    /// price, hides this tower and its interface, asks level_factory for a new tower at level + 1
    /// with the next level's stats and this tower's stars, star spending and experience, then
    /// selects the new tower.
    /// </summary>
    public void updateLevel()
    {
        if ((level + 1) < level_loader.towerParametrs[type].Count)
        {
            // Money is checked and then charged using the same getUpdatePrice value.
            if (interface_controller.money >= getUpdatePrice())
            {
                interface_controller.setMoney(interface_controller.money - getUpdatePrice());

                // Setting "show" plays the radius animation for the change; setParameters on a
                // tower resets it to false.
                radius.parent.GetComponent<Animator>().SetBool("show", true);
                if (towerInterface != null)
                {
                    towerInterface.gameObject.SetActive(false);
                }
                // This tower is only deactivated, not destroyed, so attackTarget on enemies and
                // the search lists are not involved.
                this.gameObject.SetActive(false);

                // Position and rotation are carried over, so the new tower replaces this one in
                // place, facing the same way.
                tower_controller tempTower = level_factory.createTower(type,
                    level + 1,
                    cashTransform.rotation,
                    cashTransform.position,
                    level_loader.towerParametrs[type][level + 1].radius,
                    level_loader.towerParametrs[type][level + 1].damage,
                    level_loader.towerParametrs[type][level + 1].vFire,
                    level_loader.towerParametrs[type][level + 1].vBullet,
                    level_loader.towerParametrs[type][level + 1].price,
                    starsCurrent,
                    levelXpDamage,
                    levelXpSpeed,
                    expirienceCurrent).GetComponent<tower_controller>();

                // The menu moves to the replacement, so the player stays on the upgraded tower.
                tempTower.CallTowerMenuAfterUpdate();
            }
            else
            { }
        }
        else
        { }
    }
    /// <summary>
    /// Sells the tower: refunds half the stored price, plays the radius animation, hides the
    /// interface and the highlight, and deactivates the tower.
    /// </summary>
    public void deleteTower()
    {
        // Integer division: a stored price of 75 refunds 37.
        interface_controller.setMoney(interface_controller.money + price / 2);

        radius.parent.GetComponent<Animator>().SetBool("show", true);
        if (towerInterface != null)
        {
            towerInterface.gameObject.SetActive(false);
            xpCanArea.SetActive(false);
        }
        this.gameObject.SetActive(false);
    }

    //функции которые помогут добавить бонусы
    public virtual void ActivateBonus(Bonuses bonus)
    {
        // Doubles the current stat in place, so a second activation doubles again (×4); only Speed
        // and Damage act here. Subclasses may override to handle other bonuses.
        if (bonus == Bonuses.Speed)
        {
            vFire *= 2.0f;
        }
        if (bonus == Bonuses.Damage)
        {
            damage *= 2.0f;
        }
    }

    /// <summary>
    /// Rebuilds the stat from its base value and the spent stars, which removes every stacked
    /// doubling at once; All resets both stats.
    /// </summary>
    public void DeActivateBonus(Bonuses bonus)
    {
        if (bonus == Bonuses.Speed)
        {
            this.vFire = vFire0 * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100);
        }
        if (bonus == Bonuses.Damage)
        {
            this.damage = damage0 * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100);
        }
        if (bonus == Bonuses.All)
        {
            this.vFire = vFire0 * (1 + percentIncreaseForOneXpUpdate * levelXpSpeed / 100);
            this.damage = damage0 * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100);
        }
    }

    /// <summary>
    /// Saves the nine values that describe the tower (type, level, x, y, angle, stars, damage and
    /// speed stars, experience) under the keys used after a stage, indexed by current level, stage
    /// and idTower.
    /// </summary>
    public void SaveInStage(int idTower)
    {
        PrefManager.SetPref(PrefManager.TowerTypeAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, type);
        PrefManager.SetPref(PrefManager.TowerLevelAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, level);
        PrefManager.SetPref(PrefManager.TowerXAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, cashTransform.position.x);
        PrefManager.SetPref(PrefManager.TowerYAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, cashTransform.position.y);
        PrefManager.SetPref(PrefManager.TowerAngAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, cashTransform.eulerAngles.z);
        PrefManager.SetPref(PrefManager.TowerStarsAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, starsCurrent);
        PrefManager.SetPref(PrefManager.TowerXpDamageAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, levelXpDamage);
        PrefManager.SetPref(PrefManager.TowerXpSpeedAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, levelXpSpeed);
        PrefManager.SetPref(PrefManager.TowerXPAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, expirienceCurrent);
    }

    /// <summary>
    /// Saves the same nine values under the in-stage keys, indexed the same way by level, stage and
    /// idTower.
    /// </summary>
    public void SaveInProgressStage(int idTower)
    {
        PrefManager.SetPref(PrefManager.TowerTypeInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, type);
        PrefManager.SetPref(PrefManager.TowerLevelInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, level);
        PrefManager.SetPref(PrefManager.TowerXInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, cashTransform.position.x);
        PrefManager.SetPref(PrefManager.TowerYInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, cashTransform.position.y);
        PrefManager.SetPref(PrefManager.TowerAngInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, cashTransform.eulerAngles.z);
        PrefManager.SetPref(PrefManager.TowerStarsInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, starsCurrent);
        PrefManager.SetPref(PrefManager.TowerXpDamageInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, levelXpDamage);
        PrefManager.SetPref(PrefManager.TowerXpSpeedInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, levelXpSpeed);
        PrefManager.SetPref(PrefManager.TowerXPInStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, idTower, expirienceCurrent);
    }

    /// <summary>
    /// Saves the same nine values under the autosave keys, indexed by idTower alone, so a new
    /// autosave overwrites any earlier one for that slot.
    /// </summary>
    public void AutoSaveInProgressStage(int idTower)
    {
        PrefManager.SetPref(PrefManager.AutoSaveTowerTypeInStage, idTower, type);
        PrefManager.SetPref(PrefManager.AutoSaveTowerLevelInStage, idTower, level);
        PrefManager.SetPref(PrefManager.AutoSaveTowerXInStage, idTower, cashTransform.position.x);
        PrefManager.SetPref(PrefManager.AutoSaveTowerYInStage, idTower, cashTransform.position.y);
        PrefManager.SetPref(PrefManager.AutoSaveTowerAngInStage, idTower, cashTransform.eulerAngles.z);
        PrefManager.SetPref(PrefManager.AutoSaveTowerStarsInStage, idTower, starsCurrent);
        PrefManager.SetPref(PrefManager.AutoSaveTowerXpDamageInStage, idTower, levelXpDamage);
        PrefManager.SetPref(PrefManager.AutoSaveTowerXpSpeedInStage, idTower, levelXpSpeed);
        PrefManager.SetPref(PrefManager.AutoSaveTowerXPInStage, idTower, expirienceCurrent);
    }
}
