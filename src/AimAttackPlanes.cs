/*
 * Sets up and runs a timed air strike on a circular area. Init is called once: it picks the
 * highest unlocked plane type from stored prefs, computes boosted damage and the plane count,
 * sizes the radius sprite and has level_factory create that many planes. Each Refresh places the
 * zone, picks a random approach direction, launches the planes across it and activates the object.
 * When the timer disables the object, OnDisable deals the combined damage once to each tank and
 * ship inside the radius.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class AimAttackPlanes : MonoBehaviour
{
    public SpriteRenderer radiusSr;
    public time_life timer;
    public float pogreshnostPlanePosition;

    /// <summary>
    /// Point the planes fly from; SetStartPlanePosition sets it before CreatePlanes reads it.
    /// </summary>
    private Vector3 startPlanePosition;

    private float r;
    /// <summary>
    /// Heading shared by all planes in one strike, opposite to the random start direction.
    /// </summary>
    private float ang;
    private float damage;
    private int numPlanes;
    private int idPlane;

    public void Init()
    {
        transform.parent = level_factory.aimAttackPlanes.GetChild(0);
        // ReadParametrs must run first, because SetRadius and the loop below both depend on the
        // idPlane and numPlanes it sets.
        ReadParametrs();
        SetRadius();

        for (int i = 0; i < numPlanes; i++)
        {
            level_factory.createNewAttackPlane(idPlane);
        }
    }

    void ReadParametrs()
    {
        // idPlane ends at the last index n for which PlaneBonus entries exist from 1 through n.
        // With entries for 1 and 2 but not 3 it is 2, and with none it stays 0.
        idPlane = 0;
        while (PrefManager.HasPref(PrefManager.PlaneBonus, 0, idPlane + 1))
        {
            idPlane++;
        }

        // The timer runs one second longer than the attack, so the area damage in OnDisable lands
        // after the planes' attack time.
        timer.timeLife = level_loader.planeParametrs[idPlane].attackTime + 1;

        r = level_loader.planeParametrs[idPlane].radius;

        float tempUrons = 0;
        if (PrefManager.HasPref(PrefManager.PlayerBonus, 1))
        {
            tempUrons += PrefManager.GetFloatPref(PrefManager.PlayerBonus, 1);
        }

        if (PrefManager.HasPref(PrefManager.PlaneDamageBonus, 0))
        {
            tempUrons += PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, 0);
        }

        // The two bonuses are percents that add together before scaling. For example, 10 and 20
        // give damage × 1.3.
        damage = level_loader.planeParametrs[idPlane].damage * (1 + tempUrons / 100);

        // A stored PlaneBonus value for the chosen type adds extra planes on top of the table's
        // base count.
        if (PrefManager.HasPref(PrefManager.PlaneBonus, 0, idPlane))
        {
            numPlanes = PrefManager.GetIntPref(PrefManager.PlaneBonus, 0, idPlane) + level_loader.planeParametrs[idPlane].num;
        }
        else
        {
            numPlanes = level_loader.planeParametrs[idPlane].num;
        }
    }


    public void Refresh(Vector2 position)
    {
        transform.position = position;
        SetStartPlanePosition();
        CreatePlanes();

        gameObject.SetActive(true);
    }

    void CreatePlanes()
    {
        for (int i = 0; i < numPlanes; i++)
        {
            // The planes are spread evenly: 7 planes are 51.43° apart.
            float ang = this.ang + 360f / numPlanes * i;
            float pogreshnostPosition = pogreshnostPlanePosition * Random.Range(-1f, 1f);

            Quaternion bombRotation = Quaternion.Euler(0, 0, ang);
            // Each plane aims at a point half the radius from the centre, shifted by up to
            // ±pogreshnostPlanePosition along its spoke.
            Vector3 bombVector = new Vector3(level_loader.planeParametrs[idPlane].radius / 2 + pogreshnostPosition, 0);
            Vector3 bombPosition = bombRotation * bombVector;

            // Start and target share the same offset, so the planes fly parallel lines along
            // this.ang.
            level_factory.createAttackPlane(idPlane, transform.position + bombPosition, startPlanePosition + bombPosition, this.ang,
                level_loader.planeParametrs[idPlane].v, level_loader.planeParametrs[idPlane].radius, level_loader.planeParametrs[idPlane].damage,
                level_loader.planeParametrs[idPlane].attackTime); 
        }
    }

    void SetStartPlanePosition()
    {
        // The int overload gives whole degrees from 0 to 359.
        ang = Random.Range(0, 360);

        Quaternion rotation = Quaternion.Euler(0, 0, ang);
        // The start lies attackTime × v × 100 from the centre. With attackTime 2 and v 0.5 that is
        // 100 units, which fits AttackPlaneController scaling its speed by 100.
        Vector3 vector = new Vector3(level_loader.planeParametrs[idPlane].attackTime * level_loader.planeParametrs[idPlane].v * 100, 0);
        Vector3 position = rotation * vector;

        // Turning by 180° makes the planes head from the start point back through the centre.
        ang += 180;
        startPlanePosition = transform.position + position;
    }

    void SetRadius()
    {
        // Makes the sprite's width equal the diameter: radius 3 on a sprite 1 unit wide gives
        // scale 6.
        float scale = level_loader.planeParametrs[idPlane].radius / radiusSr.bounds.size.x * 2;
        radiusSr.transform.localScale = new Vector3(scale, scale, 1);
    }

    void OnDisable()
    {
        // time_life deactivates this object when its countdown ends, and that is what triggers the
        // strike damage here.
        AttackEnemies();
    }

    void AttackEnemies()
    {
        float r_2 = r * r;

        // Walking backwards keeps unvisited indices valid if setDamage removes an entry from the
        // list.
        for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
        {
            Transform currentTank = tank_controller.currentTanks[i];
            // Cheap per-axis checks reject far targets before the squared-distance test against
            // r².
            if (Mathf.Abs(currentTank.position.x - transform.position.x) < r)
            {
                if (Mathf.Abs(currentTank.position.y - transform.position.y) < r)
                {
                    float dist = (transform.position - currentTank.position).sqrMagnitude;
                    if (dist < r_2)
                    {
                        // Each hit takes the boosted damage times the plane count, e.g. 13 × 7 =
                        // 91.
                        currentTank.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage * numPlanes);
                    }
                }
            }
        }

        for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
        {
            Transform currentShip = ship_controller.currentShips[i];
            if (Mathf.Abs(currentShip.position.x - transform.position.x) < r)
            {
                if (Mathf.Abs(currentShip.position.y - transform.position.y) < r)
                {
                    float dist = (transform.position - currentShip.position).sqrMagnitude;
                    if (dist < r_2)
                    {
                        currentShip.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage * numPlanes);
                    }
                }
            }
        }
    }
}
