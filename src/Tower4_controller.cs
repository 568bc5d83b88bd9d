/*
 * Rocket tower with several guns that fire one after another or all together, depending on
 * isOneShoot. Each gun has its own countdown in timeShootCur, lowered every frame by
 * timeShootUpdate. attackTarget turns the turret toward the target and calls fire when the
 * relevant countdown is spent and the aim is within 3 degrees. fire arms the next countdown, then
 * createRocket launches rockets from gun positions and advances currentTool. Damage is stored per
 * rocket, divided by guns.Count * coefDamage, and the reporting methods multiply it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class tower4_controller : tower_controller
{
    public List<Tower_0_0_gun_controller> guns;
    private List<Transform> gunsTransform;

    private int currentTool;
    /// <summary>
    /// Delay between consecutive guns in a volley: 0.1 seconds in sequential mode and 0 when all
    /// guns fire at once.
    /// </summary>
    private float minDeltaTimeShoot;
    public bool isOneShoot;
    private float coefDamage = 2.3f;
    private float ang;

    /// <summary>
    /// One countdown per gun, filled in init; in isOneShoot mode only index 0 is used.
    /// </summary>
    private List<float> timeShootCur = new List<float>();

    public override void init(int type, int level)
    {
        base.init(type, level);

        if (!isOneShoot)
        {
            minDeltaTimeShoot = 0.1f;
        }
        else
        {
            minDeltaTimeShoot = 0;
        }

        // Gun transforms are cached in the same order as guns, so the indexes match.
        gunsTransform = new List<Transform>();
        for (int i = 0; i < guns.Count; i++)
        {
            gunsTransform.Add(guns[i].transform);
        }
        currentTool = 0;

        for (int i = 0; i < guns.Count; i++)
        {
            timeShootCur.Add(0f);
        }

        // Only for a level 0 build: type 5 adds 5 to needRockets[1] and type 7 adds 3.
        if (level == 0 && type == 5)
        {
            level_loader.needRockets[1] += 5;
        }
        if (level == 0 && type == 7)
        {
            level_loader.needRockets[1] += 3;
        }
    }

    public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience)
    {
        // Per-rocket damage: table damage 460 with 2 guns gives 460 / (2 * 2.3) = 100.
        float damageCur = damage / (guns.Count * coefDamage);
        base.setParameters(rotation, pos, r, damageCur, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience);
    }

    protected override void timeShootUpdate()
    {
        for (int i = 0; i < guns.Count; i++)
        {
            // Only positive countdowns are reduced, so a finished one may sit slightly below zero
            // until fire sets it again.
            if (timeShootCur[i] > 0f)
            {
                timeShootCur[i] -= Time.deltaTime;
            }
        }
    }

    protected override void fire()
    {
        if (!isOneShoot)
        {
            // After the last gun, gun 0 waits a full 1/vFire; otherwise the next gun waits 0.1
            // seconds. With 3 guns and vFire 0.5, the order is gun 0, a 0.1 s gap, gun 1, a 0.1 s
            // gap, gun 2, then 2 s before gun 0 again.
            if (currentTool + 1 == guns.Count)
            {
                timeShootCur[0] = 1f / vFire;
            }
            else
            {
                timeShootCur[currentTool + 1] = minDeltaTimeShoot;
            }
        }
        else
        {
            timeShootCur[0] = 1f / vFire;
        }

        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i] != null)
            {
                effects[i].SetActive(true);
            }
        }

        // createRocket runs after the countdown is set because it advances currentTool, which the
        // index above depends on.
        createRocket();
    }

    protected override void attackTarget()
    {
        // sqR is compared with the squared distance; an out-of-range or inactive target is dropped
        // and a new search starts.
        if ((cashTransform.position - targetTransform.position).sqrMagnitude > sqR || !targetGameObject.activeSelf)
        {
            targetTransform = null;
            searchTarget();
        }
        else
        {
            // Atan2 angle in degrees, shifted into 0 to 360 so it can be compared with
            // eulerAngles.z.
            ang = Mathf.Atan2(targetTransform.position.y - cashTransform.position.y, targetTransform.position.x - cashTransform.position.x) * radDeg;
            if (ang < 0)
            {
                ang += 360;
            }

            // Turns at 150 degrees per second until within 3 degrees, then snaps exactly onto the
            // angle.
            if (Mathf.Abs(cashTransform.eulerAngles.z - ang) > 3)
            {
                cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, Quaternion.Euler(0, 0, ang), 150f * Time.deltaTime);
            }
            else
            {
                cashTransform.rotation = Quaternion.Euler(0, 0, ang);
            }

            if (!isOneShoot)
            {
                // currentTool already points at the next gun after the last createRocket, so that
                // gun's countdown gates the shot.
                if (timeShootCur[currentTool] <= 0f)
                {
                    if (Mathf.Abs(cashTransform.eulerAngles.z - ang) < 3)
                    {
                        fire();
                    }
                }
            }
            else
            {
                if (timeShootCur[0] <= 0f)
                {
                    if (Mathf.Abs(cashTransform.eulerAngles.z - ang) < 3)
                    {
                        fire();
                    }
                }
            }

        }
    }

    private void createRocket()
    {
        if (!isOneShoot)
        {
            // Experience is counted per rocket with per-rocket damage, so a shot from all guns
            // reports guns.Count times.
            CountExpirience(damage);
            guns[currentTool].Fire();
            level_factory.createRocket(1, gunsTransform[currentTool].position, cashTransform.rotation.eulerAngles.z, targetTransform, damage, vBullet);

            // Index wraps to 0 after the last gun.
            if (currentTool < guns.Count - 1)
            {
                currentTool++;
            }
            else
            {
                currentTool = 0;
            }
        }
        else
        {
            for (int i = 0; i < guns.Count; i++)
            {
                CountExpirience(damage);
                guns[i].Fire();
                level_factory.createRocket(1, gunsTransform[i].position, cashTransform.rotation.eulerAngles.z, targetTransform, damage, vBullet);
            }
        }
    }

    public override float getDamageAmount()
    {
        // Multiplies back the setParameters division, so stored 100 with 2 guns gives 460 /
        // maxDamage.
        return damage / maxDamage * coefDamage * guns.Count;
    }

    public override float getDamage0Amount()
    {
        return damage0 / maxDamage * coefDamage * guns.Count;
    }

    public override float getDamageUpdateAmount()
    {
        // The division by guns.Count * coefDamage and the later multiplication cancel. That leaves
        // next-level table damage with the XP boost over maxDamage, and 0 at the last level.
        if (level + 1 < level_loader.towerParametrs[type].Count)
            return level_loader.towerParametrs[type][level + 1].damage / (guns.Count * coefDamage) * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100f) / maxDamage * coefDamage * guns.Count;
        else
            return 0;
    }
}
