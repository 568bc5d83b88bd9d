/*
 * Pools runtime objects (towers, bangs, trails, rockets, bombs, smoke, enemies, support strikes
 * and their aim markers) under holder trees that Start builds and static fields keep. Each create
 * method first asks getObject or getObjectFast for an inactive child of the matching slot and, on
 * a hit, reconfigures it through its controller's refresh call. On a miss it loads a prefab from
 * Resources by a path built from the type number, then runs init and the same refresh. The
 * createNew methods only load and init. Every create method reads the static holders, so Start
 * must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The instance methods only build the holders and look up the wave text and road; all pooling
/// state and methods are static and shared by every caller.
/// </summary>
public class level_factory : MonoBehaviour
{
    /// <summary>
    /// Holder roots set by createMainObject. Each direct child is a slot whose index is the type
    /// number passed to the create methods, and pooled objects of that type sit under it. For
    /// towers the slot is one level deeper: type slot, then level slot.
    /// </summary>
    public static Transform towers;
    public static Transform bangs;
    public static Transform trails;
    public static Transform rockets;
    public static Transform bombs;
    public static Transform smoke;
    public static Transform tanks;
    public static Transform planes;
    public static Transform ships;
    public static Transform flashTransform;

    public static Transform attackPlanes;
    public static Transform bombHelp;

    public static Transform aimAttackPlanes;
    public static Transform aimBombHelp;

    /// <summary>
    /// Text on the first child of the scene object named wave; null until Start runs.
    /// </summary>
    public static Text wave;
    public static road_controller road;

    /// <summary>
    /// The second argument is the slot count, so it bounds the valid type numbers. Tanks get 19
    /// slots (subType 0 to 18), bombs 5, rockets 2. Towers get 10 type slots with 8 level slots
    /// each, which matches getObject(towers.GetChild(type), level) in createTower.
    /// </summary>
    void Start()
    {
        createMainObject("towers", 10, 8);
        createMainObject("bangs", 11, 0);
        createMainObject("trails", 12, 0);
        createMainObject("rockets", 2, 0);
        createMainObject("bombs", 5, 0);
        createMainObject("smoke", 1, 0);
        createMainObject("tanks", 19, 0);
        createMainObject("planes", 6, 0);
        createMainObject("ships", 4, 0);
        // Named flash, but the switch in createMainObject stores it in flashTransform. Both names
        // must change together or the field stays null.
        createMainObject("flash", 1, 0);

        createMainObject("attackPlanes", 4, 0);
        createMainObject("bombHelp", 4, 0);

        createMainObject("aimAttackPlanes", 1, 0);
        createMainObject("aimBombHelp", 1, 0);

        // Needs a scene object named wave with at least one child that has a Text, and an object
        // named road that has a road_controller.
        wave = GameObject.Find("wave").transform.GetChild(0).GetComponent<Text>();
        road = GameObject.Find("road").GetComponent<road_controller>();
    }

    /// <summary>
    /// Creates an empty root named name with num slot children named name_i, and subNum empty
    /// children named name_i_j under each slot. For ("towers", 10, 8) that gives towers_0 to
    /// towers_9, each holding towers_i_0 to towers_i_7. All of them are placed at the scene root.
    /// </summary>
    private void createMainObject(string name, int num, int subNum)
    {
        Transform tr = null;
        tr = new GameObject().transform;
        tr.name = name;

        for (int i = 0; i < num; i++)
        {
            GameObject go = new GameObject();
            go.name = tr.name + "_" + i;
            for (int j = 0; j < subNum; j++)
            {
                GameObject gos = new GameObject();
                gos.name = tr.name + "_" + i + "_" + j;
                gos.transform.parent = go.transform;
            }
            go.transform.parent = tr;
        }

        // The field is chosen by the exact name string; a name not listed here builds a tree that
        // no field refers to.
        switch (name)
        {
            case "towers": towers = tr; break;
            case "bangs": bangs = tr; break;
            // Trails also create a new, empty cursor list for getObjectFast each time this runs.
            case "trails": trailCurrentId = new List<int>(); trails = tr; break;
            case "rockets": rockets = tr; break;
            case "bombs": bombs = tr; break;
            case "smoke": smoke = tr; break;
            case "tanks": tanks = tr; break;
            case "planes": planes = tr; break;
            case "ships": ships = tr; break;
            case "flash": flashTransform = tr; break;
            case "attackPlanes": attackPlanes = tr; break;
            case "bombHelp": bombHelp = tr; break;
            case "aimAttackPlanes": aimAttackPlanes = tr; break;
            case "aimBombHelp": aimBombHelp = tr; break;
        }
    }

    //BANGS
    private static Transform bangTransform_0;
    private static int ind_0;
    private static GameObject bang_0;
    /// <summary>
    /// Searches a random slot in [idChildMin, idChildMax), because integer Random.Range excludes
    /// the max. For example, (0, 3) searches slot 0, 1 or 2.
    /// </summary>
    public static Transform createBang(Vector3 pos, int idChildMin, int idChildMax, float size)
    {
        bangTransform_0 = getObject(bangs, idChildMin, idChildMax);
        if(bangTransform_0 != null) {
            bangTransform_0.GetComponent<BangController>().Refresh(pos, size);

            return bangTransform_0;
        }
        // A miss draws a second random index for the prefab, so the new bang can be a different
        // type from the slot that was searched.
        ind_0 = Random.Range(idChildMin, idChildMax);
        bang_0 = Instantiate(Resources.Load("prefabs/bangs/bang_" + ind_0)) as GameObject;
        bang_0.GetComponent<BangController>().Init(ind_0);
        bang_0.GetComponent<BangController>().Refresh(pos, size);

        return bang_0.transform;
    }
    private static Transform bangTransform_1;
    private static GameObject bang_1;
    /// <summary>
    /// Fixed-slot form: the slot searched and the prefab loaded on a miss are both bang_idChild.
    /// </summary>
    public static Transform createBang(Vector3 pos, int idChild, float size)
    {
        bangTransform_1 = getObject(bangs, idChild);
        if(bangTransform_1 != null) {
            bangTransform_1.GetComponent<BangController>().Refresh(pos, size);

            return bangTransform_1;
        }
        bang_1 = Instantiate(Resources.Load("prefabs/bangs/bang_" + idChild)) as GameObject;
        bang_1.GetComponent<BangController>().Init(idChild);
        bang_1.GetComponent<BangController>().Refresh(pos, size);

        return bang_1.transform;
    }
    /// <summary>
    /// Only Init(type) runs, so the bang gets no position or size here.
    /// </summary>
    public static GameObject createNewBang(int type)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/bangs/bang_" + type)) as GameObject;
        go.GetComponent<BangController>().Init(type);
        
        return go;
    }
    //END BANGS


    //TOWERS
    public static Transform createTower(int type, int level, Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience)
    {
        // A reused tower keeps the type and level of its slot and only receives setParameters.
        // Init runs just for freshly loaded towers.
        Transform tr = getObject(towers.GetChild(type), level);
        if(tr != null) {
            tr.GetComponent<tower_controller>().setParameters(rotation, pos, r, damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience);
            
            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/towers/tower_" + type + "/tower_" + level) as GameObject);
        go.GetComponent<tower_controller>().init(type, level);
        go.GetComponent<tower_controller>().setParameters(rotation, pos, r, damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience);

        return go.transform;
    }
    /// <summary>
    /// Same prefab path as the miss branch of createTower, but the tower's parameters are left
    /// unset.
    /// </summary>
    public static GameObject createNewTower(int type, int level)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/towers/tower_" + type + "/tower_" + level) as GameObject);
        go.GetComponent<tower_controller>().init(type, level);

        return go;
    }
    //END TOWERS


    //BOMB HELP AIM
    public static Transform createBombHelpAim(Vector2 position)
    {
        // Each aim holder has a single slot, so 0 is the only valid index. createAirAim works the
        // same way with aimAttackPlanes.
        Transform tr = getObject(aimBombHelp, 0);
        if(tr != null) {
            tr.GetComponent<AimBombHelp>().Refresh(position);

            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/bomb help/aim_bomb_help") as GameObject);
        go.GetComponent<AimBombHelp>().Init();
        go.GetComponent<AimBombHelp>().Refresh(position);

        return go.transform;
    }
    public static GameObject createNewBombHelpAim()
    {
        GameObject go = Instantiate(Resources.Load("prefabs/bomb help/aim_bomb_help") as GameObject);
        go.GetComponent<AimBombHelp>().Init();

        return go;
    }
    //END BOMB HELP AIM


    //AIR AIM
    public static Transform createAirAim(Vector2 position)
    {
        Transform tr = getObject(aimAttackPlanes, 0);
        if(tr != null) {
            tr.GetComponent<AimAttackPlanes>().Refresh(position);

            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/attack planes/aim_air") as GameObject);
        go.GetComponent<AimAttackPlanes>().Init();
        go.GetComponent<AimAttackPlanes>().Refresh(position);

        return go.transform;
    }
    public static GameObject createNewAirAim()
    {
        GameObject go = Instantiate(Resources.Load("prefabs/attack planes/aim_air") as GameObject);
        go.GetComponent<AimAttackPlanes>().Init();

        return go;
    }
    //END AIR AIM


    //BOMBS
    public static Transform createBomb(int type, Vector3 pos, float ang, float v, float r, float damage)
    {
        // The bomb type is both the slot index and the prefab number; with 5 slots it ranges from
        // 0 to 4.
        Transform tr = getObject(bombs, type);
        if(tr != null) {
            tr.GetComponent<bomb_controller>().setParameters(pos, ang, v, r, damage);

            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/bombs/bomb_" + type) as GameObject);
        go.GetComponent<bomb_controller>().init(type);
        go.GetComponent<bomb_controller>().setParameters(pos, ang, v, r, damage);

        return go.transform;
    }
    public static GameObject createNewBomb(int type)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/bombs/bomb_" + type) as GameObject);
        go.GetComponent<bomb_controller>().init(type);
        
        return go;
    }
    //END BOMBS


    //BOMB HELP
    public static Transform createBombHelp(int type, Vector2 targetPosition, Vector2 position, float ang, float v, float r, float damage, float timeAttack)
    {
        // Bomb help and attack planes take the same arguments. Target and start positions, angle,
        // speed, radius, damage and attack time go through Refresh on reuse and after Init alike.
        // Each holder has 4 slots, so type ranges from 0 to 3.
        Transform tr = getObject(bombHelp, type);
        if(tr != null) {
            tr.GetComponent<BombHelpController>().Refresh(targetPosition, position, ang, v, r, damage, timeAttack);

            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/bomb help/bomb_help_" + type)) as GameObject;
        go.GetComponent<BombHelpController>().Init(type);
        go.GetComponent<BombHelpController>().Refresh(targetPosition, position, ang, v, r, damage, timeAttack);

        return go.transform;
    }
    public static GameObject createNewBombHelp(int type)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/bomb help/bomb_help_" + type) as GameObject);
        go.GetComponent<BombHelpController>().Init(type);
        
        return go;
    }
    //END BOMB HELP


    //ATTACK PLANES
    public static Transform createAttackPlane(int type, Vector2 targetPosition, Vector2 position, float ang, float v, float r, float damage, float timeAttack)
    {
        Transform tr = getObject(attackPlanes, type);
        if(tr != null) {
            tr.GetComponent<AttackPlaneController>().Refresh(targetPosition, position, ang, v, r, damage, timeAttack);

            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/attack planes/attack_plane_" + type)) as GameObject;
        go.GetComponent<AttackPlaneController>().Init(type);
        go.GetComponent<AttackPlaneController>().Refresh(targetPosition, position, ang, v, r, damage, timeAttack);

        return go.transform;
    }
    public static GameObject createNewAttackPlane(int type)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/attack planes/attack_plane_" + type) as GameObject);
        go.GetComponent<AttackPlaneController>().Init(type);
        
        return go;
    }
    //END ATTACK PLANES


    //ROCKETS
    private static Transform createRocketTransform;
    private static GameObject createRocketGameObject;
    /// <summary>
    /// The transform and GameObject are kept in static fields and overwritten on every call.
    /// Rockets have 2 slots, so type is 0 or 1.
    /// </summary>
    public static Transform createRocket(int type, Vector3 pos, float ang, Transform newTarget, float damage, float v0)
    {
        createRocketTransform = getObject(rockets, type);
        if(createRocketTransform != null) {
            createRocketTransform.GetComponent<rocket_controller>().Refresh(pos, ang, newTarget, damage, v0);

            return createRocketTransform;
        }

        createRocketGameObject = Instantiate(Resources.Load("prefabs/rockets/rocket_" + type)) as GameObject;
        createRocketGameObject.GetComponent<rocket_controller>().Init(type);
        createRocketGameObject.GetComponent<rocket_controller>().Refresh(pos, ang, newTarget, damage, v0);

        return createRocketGameObject.transform;
    }
    public static GameObject createNewRocket(int type)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/rockets/rocket_" + type)) as GameObject;
        go.GetComponent<rocket_controller>().Init(type);
        
        return go;
    }
    //END ROCKETS
    

    //FLASH
    public static Transform createFlash(int type, Transform from, Transform to, Transform tower, Transform flashPrev, float damage, float vFire, float maxDist, int chainNum)
    {
        // The flash holder has one slot, so type 0 is the only valid value. The from, to, tower,
        // previous-flash links and chainNum are passed through unchanged.
        Transform tr = getObject(flashTransform, type);
        if(tr != null) {
            tr.GetComponent<flash_bullet>().refresh(from, to, tower, flashPrev, damage, vFire, maxDist, chainNum);

            return tr;
        }

        GameObject go = Instantiate(Resources.Load("prefabs/flash/flash_" + type)) as GameObject;
        go.GetComponent<flash_bullet>().init(type);
        go.GetComponent<flash_bullet>().refresh(from, to, tower, flashPrev, damage, vFire, maxDist, chainNum);

        return go.transform;
    }
    public static GameObject createNewFlash(int type)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/flash/flash_" + type)) as GameObject;
        go.GetComponent<flash_bullet>().init(type);
        
        return go;
    }
    //END FLASH


    //TRAILS
    private static Transform createTrailTransform;
    private static GameObject createTrailGameObject;
    /// <summary>
    /// Trails use the cursor-based getObjectFast instead of getObject. The two overloads differ
    /// only in which refresh they call: one takes an angle, the other a color and a time.
    /// </summary>
    public static Transform createTrail(int type, Vector3 pos, float ang)
    {
        createTrailTransform = getObjectFast(trails, type);
        if(createTrailTransform != null) {
            createTrailTransform.GetComponent<trail_life>().refresh(pos, ang);

            return createTrailTransform;
        }

        createTrailGameObject = Instantiate(Resources.Load("prefabs/trails/trail_" + type)) as GameObject;
        createTrailGameObject.GetComponent<trail_life>().init(type);
        createTrailGameObject.GetComponent<trail_life>().refresh(pos, ang);

        return createTrailGameObject.transform;
    }
    public static Transform createTrail(int type, Vector3 pos, Color color, float time)
    {
        createTrailTransform = getObjectFast(trails, type);
        if(createTrailTransform != null) {
            createTrailTransform.GetComponent<trail_life>().refresh(pos, color, time);

            return createTrailTransform;
        }

        createTrailGameObject = Instantiate(Resources.Load("prefabs/trails/trail_" + type)) as GameObject;
        createTrailGameObject.GetComponent<trail_life>().init(type);
        createTrailGameObject.GetComponent<trail_life>().refresh(pos, color, time);

        return createTrailGameObject.transform;
    }
    public static GameObject createNewTrail(int type)
    {
        GameObject go = Instantiate(Resources.Load("prefabs/trails/trail_" + type)) as GameObject;
        go.GetComponent<trail_life>().init(type);
        
        return go;
    }
    /// <summary>
    /// One search cursor per trail slot, indexed by slot number; it marks where getObjectFast
    /// starts its next scan.
    /// </summary>
    public static List<int> trailCurrentId;//FAST
    private static Dictionary<string, int> sp;//FAST
    //END TRAILS
    

    //ENEMIES
    private static Transform createEnemyTransform;
    private static GameObject createEnemyGameObject;
    /// <summary>
    /// Type 0 selects tanks, 1 planes, and any other value ships. subType is both the slot index
    /// and the prefab number in that group.
    /// </summary>
    public static Transform createEnemy(int type, int subType, float lives, float speed, int price, int numRoad)
    {
        if(type == 0) {
            createEnemyTransform = getObject(tanks, subType);
        } else if (type == 1) {
            createEnemyTransform = getObject(planes, subType);
        } else {
            createEnemyTransform = getObject(ships, subType);
        }

        if(createEnemyTransform != null) {
            createEnemyTransform.GetComponent<enemies_controller>().refresh(numRoad, lives, speed, price);

            return createEnemyTransform;
        }

        // The miss path must branch on type the same way as the lookup above, so that the prefab
        // group matches the holder that was searched.
        if(type == 0) {
            createEnemyGameObject = Instantiate(Resources.Load("prefabs/tanks/tank_" + subType)) as GameObject;
        } else if (type == 1) {
            createEnemyGameObject = Instantiate(Resources.Load("prefabs/planes/plane_" + subType)) as GameObject;
        } else {
            createEnemyGameObject = Instantiate(Resources.Load("prefabs/ships/ship_" + subType)) as GameObject;
        }
        
        // init receives only subType, so this argument alone does not tell a tank from a plane or
        // ship with the same number.
        createEnemyGameObject.GetComponent<enemies_controller>().init(subType);
        createEnemyGameObject.GetComponent<enemies_controller>().refresh(numRoad, lives, speed, price);

        return createEnemyGameObject.transform;
    }
    public static GameObject createNewEnemy(int type, int subType)
    {
        GameObject go;
        if(type == 0) {
            go = Instantiate(Resources.Load("prefabs/tanks/tank_" + subType)) as GameObject;
        } else if (type == 1) {
            go = Instantiate(Resources.Load("prefabs/planes/plane_" + subType)) as GameObject;
        } else {
            go = Instantiate(Resources.Load("prefabs/ships/ship_" + subType)) as GameObject;
        }

        go.GetComponent<enemies_controller>().init(subType);

        return go;
    }
    //END ENEMIES

    //GET and RETURN Transform
    private static Transform getChildGetObjectTransform_0;
    private static Transform returnChildGetObjectTransform_0;
    /// <summary>
    /// Linear scan over slot idChild. It returns the first child whose own active flag is off, or
    /// null when the slot is empty or every child is active. Only objects parented under the slot
    /// and deactivated can be found.
    /// </summary>
    public static Transform getObject(Transform transform, int idChild) 
    {
        getChildGetObjectTransform_0 = transform.GetChild(idChild);
        for(int i = 0; i < getChildGetObjectTransform_0.childCount; i++)
        {
            returnChildGetObjectTransform_0 = getChildGetObjectTransform_0.GetChild(i);
            // activeSelf reads only the child's own flag, so the state of the holder and slot does
            // not affect whether a child counts as free.
            if(!returnChildGetObjectTransform_0.gameObject.activeSelf) {
                return returnChildGetObjectTransform_0;
            }
        }
        
        return null;
    }

    private static Transform getChildGetObjectTransform_1;
    private static Transform returnChildGetObjectTransform_1;
    /// <summary>
    /// Same scan over a slot drawn from [idChildMin, idChildMax). The drawn index is not returned,
    /// so callers cannot tell which slot was searched.
    /// </summary>
    public static Transform getObject(Transform transform, int idChildMin, int idChildMax) 
    {
        int rnd = Random.Range(idChildMin, idChildMax);
        getChildGetObjectTransform_1 = transform.GetChild(rnd);
        for(int i = 0; i < getChildGetObjectTransform_1.childCount; i++)
        {
            returnChildGetObjectTransform_1 = getChildGetObjectTransform_1.GetChild(i);
            if(!returnChildGetObjectTransform_1.gameObject.activeSelf) {
                return returnChildGetObjectTransform_1;
            }
        }
        
        return null;
    }

    private static Transform getChildGetObjectFastTransform_0;
    private static Transform returnChildGetObjectFastTransform_0;
    /// <summary>
    /// Round-robin form of getObject. It scans from the slot's cursor to the end, then wraps from 0
    /// up to the cursor. Example: with 4 children and cursor 2, if children 2 and 3 are active and
    /// child 0 is inactive, it returns child 0 and the cursor becomes 3.
    /// </summary>
    public static Transform getObjectFast(Transform transform, int idChild)
    {
        getChildGetObjectFastTransform_0 = transform.GetChild(idChild);
        // A cursor at or past childCount restarts at 0; with 4 children, a cursor of 4 becomes 0.
        if(trailCurrentId[idChild] >= getChildGetObjectFastTransform_0.childCount) {
            trailCurrentId[idChild] = 0;
        }

        for(int i = trailCurrentId[idChild]; i < getChildGetObjectFastTransform_0.childCount; i++)
        {
            returnChildGetObjectFastTransform_0 = getChildGetObjectFastTransform_0.GetChild(i);
            if(!returnChildGetObjectFastTransform_0.gameObject.activeSelf) {
                // The cursor moves up by one on each hit, not to the index that was found, so the
                // next scan can start before an object that was just handed out.
                trailCurrentId[idChild]++;

                return returnChildGetObjectFastTransform_0;
            }
        }

        // Wrap-around half: covers the children before the cursor that the first loop skipped.
        for(int i = 0; i < trailCurrentId[idChild]; i++)
        {
            returnChildGetObjectFastTransform_0 = getChildGetObjectFastTransform_0.GetChild(i);
            if(!returnChildGetObjectFastTransform_0.gameObject.activeSelf) {
                trailCurrentId[idChild]++;

                return returnChildGetObjectFastTransform_0;
            }
        }

        // Every child of the slot is active here, so the caller instantiates a new object instead.
        return null;
    }
    //END
}
