/*
 * Lightning tower that keeps one flash object aimed at its target. Damage uses the same coefDMG
 * storage scheme as tower3_controller, with 0.225. Update replaces the base frame loop: it drops
 * the flash when the target is lost, then searches or attacks, updates the countdown and holds the
 * base and interface rotations. fire creates a flash only when none is held or the held one starts
 * from another transform.
 */
using System;
using UnityEngine;

public class tower5_controller : tower_controller
{
    private Transform flash;

    public Transform toolTransform;
    /// <summary>
    /// Stored damage is table damage / 0.225; the reporting methods multiply it back.
    /// </summary>
    private float coefDMG = 0.225f;

    protected override void SetWarParametrsWithAbility()
    {
    }

    /// <summary>
    /// Each call doubles the current damage again.
    /// </summary>
    public override void ActivateBonus(Bonuses bonus)
    {
        if (bonus == Bonuses.Damage)
        {
            damage = 2 * damage;
        }
    }

    public override float getDamageAmount()
    {
        return damage / maxDamage * coefDMG;
    }

    public override float getDamage0Amount()
    {
        return damage0 / maxDamage * coefDMG;
    }

    public override float getDamageUpdateAmount()
    {
        // Table damage for the next level is used undivided with the XP boost; 0 at the last
        // level.
        if (level + 1 < level_loader.towerParametrs[type].Count)
            return level_loader.towerParametrs[type][level + 1].damage * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100f) / maxDamage;
        else
            return 0;
    }

    public override void init(int type, int level)
    {
        base.init(type, level);

        isOnlyDamageXpUpdate = true;

        // Only a level 0 build adds 7 to needFlash[0].
        if (level == 0)
        {
            level_loader.needFlash[0] += 7;
        }
    }

    public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience)
    {
        float damageCur = damage / coefDMG;

        base.setParameters(rotation, pos, r, damageCur, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience);
    }

    protected override void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            if (targetTransform == null)
            {
                // Hides the current flash when the target is gone, so the next fire creates a
                // fresh one.
                if (flash != null)
                {
                    flash.gameObject.SetActive(false);
                }
                flash = null;

                searchTarget();
            }
            else
            {
                attackTarget();
            }

            timeShootUpdate();
            // Reapplied each frame so the base and the XP and interface panels keep fixed angles
            // while the turret turns.
            towerBase.rotation = Quaternion.Euler(0, 0, angTowerBase);
            if (towerInterface != null)
            {
                xpCanArea.transform.rotation = Quaternion.Euler(0, 0, 0);
                towerInterface.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }
        // Runs every frame, including when GameParametrs.ISPLAY is false.
        OnMouseDownNoCollider();
    }

    protected override void fire()
    {
        timeShoot = 1f / vFire;
        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i] != null)
            {
                effects[i].SetActive(true);
            }
        }

        if (flash == null)
        {
            flash = level_factory.createFlash(0, toolTransform, targetTransform, cashTransform, null, damage, vFire, sqR, 1);
        }
        else
        {
            // A held flash is reused unless its from transform differs from toolTransform; in that
            // case a new one is created and replaces the reference.
            if (flash.GetComponent<flash_bullet>().from != toolTransform)
            {
                flash = null;
                flash = level_factory.createFlash(0, toolTransform, targetTransform, cashTransform, null, damage, vFire, sqR, 1);
            }
        }
    }
}
