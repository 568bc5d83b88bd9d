/*
 * Flame tower that damages each tank, and each ship when ship targeting is on, found inside a
 * triangular cone before it. It builds its cone and runs its point-in-triangle test the same way
 * as tower2_controller, but with a 12 degree half-angle. Damage is stored divided by coefDMG, and
 * the reporting methods multiply it back so displayed figures stay on the table's scale. Each fire
 * applies damage and returnAgility in proportion to the time since the last shot and sums the
 * damage dealt. It reports that sum once through CountExpirience, and searchTarget switches the
 * emitter off while idle.
 */
using System;
using UnityEngine;

public class tower3_controller : tower_controller
{
    public MyEmitter fireEmitter;

    private Vector3 point_1_Base;
    private Vector3 point_2_Base;
    private Vector3 point_0_Base;

    private Vector3 point_1_Rotate;
    private Vector3 point_2_Rotate;
    private Vector3 point_0_Rotate;

    private GameObject trail1;
    private GameObject trail2;
    private GameObject trail3;

    private float startAng;
    /// <summary>
    /// Scale between table damage and stored damage: setParameters divides by it and
    /// getDamageAmount multiplies by it.
    /// </summary>
    private float coefDMG = 0.278f;

    Vector3 dirRotatePointAroundPivot;

    Transform currentEnemies;
    enemies_controller currentEnemiesController;

    protected override void SetWarParametrsWithAbility()
    {
    }

    /// <summary>
    /// Each call doubles the current damage again; a second Damage bonus gives four times the
    /// original.
    /// </summary>
    public override void ActivateBonus(Bonuses bonus)
    {
        if (bonus == Bonuses.Damage)
        {
            damage = 2 * damage;
        }
    }

    /// <summary>
    /// Undoes the coefDMG division. Table damage 27.8 is stored as 100, and with maxDamage 100 this
    /// returns 100 / 100 * 0.278 = 0.278.
    /// </summary>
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
        // The next level's table damage was never divided by coefDMG, so it is used directly,
        // raised by percentIncreaseForOneXpUpdate percent per damage XP level. At the last level
        // there is no next entry, so 0 is returned.
        if (level + 1 < level_loader.towerParametrs[type].Count)
            return level_loader.towerParametrs[type][level + 1].damage * (1 + percentIncreaseForOneXpUpdate * levelXpDamage / 100f) / maxDamage;
        else
            return 0;
    }

    public override void init(int type, int level)
    {
        base.init(type, level);

        // Assigned after base.init, so this value replaces whatever base.init set.
        isOnlyDamageXpUpdate = true;
    }

    public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience)
    {
        // Stored damage is table damage divided by 0.278; 27.8 becomes 100.
        float damageCur = damage / coefDMG;

        base.setParameters(rotation, pos, r, damageCur, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience);

        fireEmitter.SetTime(r * 0.8f);

        // Same cone shape as tower2_controller with a narrower spread: 12 degrees each side, apex
        // 80 units behind, far corners r + 80 from the apex.
        float ugol = 12;
        float rasst = 80;
        
        // Build-time rotation, subtracted in fire so the cone follows only later turning.
        startAng = cashTransform.eulerAngles.z;
        point_0_Base = RotatePointAroundPivot(new Vector3(-rasst, 0) + cashTransform.position, cashTransform.position, Quaternion.Euler(cashTransform.eulerAngles));
        point_1_Base = RotatePointAroundPivot(new Vector3((r + rasst), 0) + point_0_Base, point_0_Base, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z - ugol));
        point_2_Base = RotatePointAroundPivot(new Vector3((r + rasst), 0) + point_0_Base, point_0_Base, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z + ugol));
    }

    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angles)
    {
        dirRotatePointAroundPivot = point - pivot;
        dirRotatePointAroundPivot = angles * dirRotatePointAroundPivot;
        point = dirRotatePointAroundPivot + pivot;
        return point;
    }

    private float signA, signB, signC;

    /// <summary>
    /// Same-side test on the three edges; the point is inside when all three signs agree, whatever
    /// the corner order.
    /// </summary>
    private bool IsColide(Vector3 P1, Vector3 P2, Vector3 P3, Vector3 PTest)
    {
        signA = Mathf.Sign((P1.x - PTest.x) * (P2.y - P1.y) - (P2.x - P1.x) * (P1.y - PTest.y));
        signB = Mathf.Sign((P2.x - PTest.x) * (P3.y - P2.y) - (P3.x - P2.x) * (P2.y - PTest.y));
        signC = Mathf.Sign((P3.x - PTest.x) * (P1.y - P3.y) - (P1.x - P3.x) * (P3.y - PTest.y));
        if ((signA >= 0 && signB >= 0 && signC >= 0) || (signA <= 0 && signB <= 0 && signC <= 0))
        {
            return true;
        }
        return false;
    }

    protected override void searchTarget()
    {
        fireEmitter.isEmit = false;
        base.searchTarget();
    }

    protected override void fire()
    {
        if (!fireEmitter.gameObject.activeSelf)
        {
            fireEmitter.gameObject.SetActive(true);
        }
        fireEmitter.isEmit = true;

        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i] != null)
            {
                effects[i].SetActive(true);
            }
        }

        // Corners turn about the tower by the rotation made since setParameters.
        point_0_Rotate = RotatePointAroundPivot(point_0_Base, cashTransform.position, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z - startAng));
        point_1_Rotate = RotatePointAroundPivot(point_1_Base, cashTransform.position, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z - startAng));
        point_2_Rotate = RotatePointAroundPivot(point_2_Base, cashTransform.position, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z - startAng));

        // Total damage dealt this fire across every hit enemy, reported once after both loops.
        float pow = 0;
        for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
        {
            if (tank_controller.currentTanks[i] != null)
            {
                currentEnemies = tank_controller.currentTanks[i];
                deltaX = currentEnemies.position.x - cashTransform.position.x;
                deltaY = currentEnemies.position.y - cashTransform.position.y;

                if (deltaX > antiR && deltaX < r && deltaY < r && deltaY > antiR && IsColide(point_0_Rotate, point_1_Rotate, point_2_Rotate, currentEnemies.position))
                {
                    currentEnemiesController = currentEnemies.GetComponent<enemies_controller>();
                    // Both effects scale with the factor 1/vFire - timeShoot. With vFire = 4 and
                    // timeShoot 0.05 it is 0.2, giving returnAgility(16) and, for stored damage
                    // 100, setDamage(20).
                    currentEnemiesController.returnAgility(80 * (1f / vFire - timeShoot));
                    currentEnemiesController.lifeLine_controller.setDamage(damage * (1f / vFire - timeShoot));
                    pow += damage * (1f / vFire - timeShoot);
                }
            }
        }

        // Ships are included only when isShipTypeTargetFind is set.
        if (isShipTypeTargetFind)
        {
            for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
            {
                if (ship_controller.currentShips[i] != null)
                {
                    currentEnemies = ship_controller.currentShips[i];
                    deltaX = currentEnemies.position.x - cashTransform.position.x;
                    deltaY = currentEnemies.position.y - cashTransform.position.y;

                    if (deltaX > antiR && deltaX < r && deltaY < r && deltaY > antiR && IsColide(point_0_Rotate, point_1_Rotate, point_2_Rotate, currentEnemies.position))
                    {
                        currentEnemiesController = currentEnemies.GetComponent<enemies_controller>();
                        currentEnemiesController.returnAgility(80 * (1f / vFire - timeShoot));
                        currentEnemiesController.lifeLine_controller.setDamage(damage * (1f / vFire - timeShoot));
                        pow += damage * (1f / vFire - timeShoot);
                    }
                }
            }
        }

        // Called once with the sum, so several enemies in the cone add into one call, and it
        // receives 0 when none were hit.
        CountExpirience(pow);

        // Resets to the full interval so the next factor counts only time since this shot.
        timeShoot = 1f / vFire;
    }
}
