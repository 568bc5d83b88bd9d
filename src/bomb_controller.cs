/*
 * Base class for pooled bombs that fly in a straight line. init parents the bomb under its type
 * group and raises level_loader.needBangs, setParameters positions, aims and shows it, and Update
 * moves it along its local x axis at speed v while the game plays. Subclasses override fire and
 * bang, and multiDamage calls fire on each tank and ship within radius r of the bomb.
 */
using UnityEngine;

public class bomb_controller : MonoBehaviour
{
    protected float r, damage, v;

    protected Transform cashTransform;
    public Animator cashAnimator;

    private Transform currentMDTransform;

    public virtual void setParameters(Vector3 pos, float ang, float v, float r, float damage)
    {
        this.r = r;
        this.v = v;
        this.damage = damage;
        cashTransform.position = new Vector3(pos.x, pos.y, -2f);
        cashTransform.rotation = Quaternion.Euler(0f, 0f, ang);
        gameObject.SetActive(true);
    }

    public virtual void init(int type)
    {
        cashTransform = transform;
        cashTransform.parent = level_factory.bombs.GetChild(type);
        // The loop starts at 1, so each bangs group except the first gets one more needed bang for
        // every initialized bomb.
        for (int i = 1; i < level_factory.bangs.childCount; i++)
        {
            level_loader.needBangs[i]++;
        }
    }

    protected virtual void fire(Transform tank)
    {
    }

    public virtual void bang()
    {
    }

    protected void multiDamage(Vector3 pos, float r, float damage)
    {
        float rSq = r * r;
        // Iterating from the end keeps the indices valid if a hit removes its target from
        // currentTanks during fire.
        for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
        {
            currentMDTransform = tank_controller.currentTanks[i];
            // Cheap axis tests reject distant targets before the squared-distance check, which
            // needs no square root: with r = 3, a tank offset by (2, 2) passes both axis tests and
            // has distance² 8 < 9, so it is hit.
            if (Mathf.Abs(currentMDTransform.position.x - cashTransform.position.x) < r)
            {
                if (Mathf.Abs(currentMDTransform.position.y - cashTransform.position.y) < r)
                {
                    float currentDist = (cashTransform.position - currentMDTransform.position).sqrMagnitude;
                    if (currentDist < rSq)
                    {
                        fire(currentMDTransform);
                    }
                }
            }
        }
        for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
        {
            currentMDTransform = ship_controller.currentShips[i];
            if (Mathf.Abs(currentMDTransform.position.x - cashTransform.position.x) < r)
            {
                if (Mathf.Abs(currentMDTransform.position.y - cashTransform.position.y) < r)
                {
                    float currentDist = (cashTransform.position - currentMDTransform.position).sqrMagnitude;
                    if (currentDist < rSq)
                    {
                        fire(currentMDTransform);
                    }
                }
            }
        }
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            // Translate works in local space by default, so the bomb advances along the heading
            // set by the rotation in setParameters.
            cashTransform.Translate(v * Time.deltaTime, 0f, 0f);
        }
        if (cashAnimator != null)
        {
            if (GameParametrs.ISPLAY)
            {
                cashAnimator.speed = 1f;
            }
            else
            {
                cashAnimator.speed = 0f;
            }
        }
    }
}
