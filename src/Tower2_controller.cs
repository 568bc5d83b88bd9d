/*
 * Slowing tower that affects each tank, and each ship when ship targeting is on, found inside a
 * triangular cone in front of it. setParameters builds the cone's three corners from the tower's
 * rotation and range, and records that rotation in startAng. fire later turns those corners about
 * the tower by the rotation made since, so setParameters must run before the first fire. Each fire
 * turns on the snow emitter, slows by an amount tied to time since the last shot, and resets
 * timeShoot. searchTarget stops emission while no target is held.
 */
using UnityEngine;

public class tower2_controller : tower_controller
{
    public MyEmitter snowEmitter;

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

    Vector3 dirRotatePointAroundPivot;

    Transform currentEnemies;
    enemies_controller currentEnemiesController;

    protected override void SetWarParametrsWithAbility()
    {
    }

    protected override void CreateInterface()
    {
        
    }

    public override void CountExpirience(float damage)
    {
        
    }

    /// <summary>
    /// Each call doubles the current damage again, so two Damage bonuses give four times the value;
    /// other bonus kinds change nothing here.
    /// </summary>
    public override void ActivateBonus(Bonuses bonus)
    {
        if (bonus == Bonuses.Damage)
        {
            damage = 2 * damage;
        }
    }

    public override void init(int type, int level)
    {
        base.init(type, level);
    }

    /// <summary>
    /// Reports no damage figure; fire uses damage only as the argument passed to slow.
    /// </summary>
    public override float getDamageAmount()
    {
        return 0;
    }

    public override float getDamageUpdateAmount()
    {
        return 0;
    }

    public override void setParameters(Quaternion rotation, Vector3 pos, float r, float damage, float vFire, float vBullet, int price, int starsCurrent, int levelXpDamage, int levelXpSpeed, float expirience)
    {
        base.setParameters(rotation, pos, r, damage, vFire, vBullet, price, starsCurrent, levelXpDamage, levelXpSpeed, expirience);
        // Emitter time is 0.8 times the range, so r = 200 gives 160.
        snowEmitter.SetTime(r * 0.8f);

        // The cone's apex is rasst = 80 units behind the tower along its facing, and its two far
        // corners are r + 80 from the apex at 16 degrees either side. With r = 200, each far
        // corner lies 280 units from the apex.
        float ugol = 16;
        float rasst = 80;

        // Rotation at build time; fire subtracts it so the corners only follow rotation made
        // afterwards.
        startAng = cashTransform.eulerAngles.z;
        point_0_Base = RotatePointAroundPivot(new Vector3(-rasst, 0) + cashTransform.position, cashTransform.position, Quaternion.Euler(cashTransform.eulerAngles));
        point_1_Base = RotatePointAroundPivot(new Vector3((r + rasst), 0) + point_0_Base, point_0_Base, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z - ugol));
        point_2_Base = RotatePointAroundPivot(new Vector3((r + rasst), 0) + point_0_Base, point_0_Base, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z + ugol));
    }

    /// <summary>
    /// Rotates point about pivot: the offset from pivot is turned by angles and added back to
    /// pivot. The offset is kept in a field between steps.
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angles)
    {
        dirRotatePointAroundPivot = point - pivot;
        dirRotatePointAroundPivot = angles * dirRotatePointAroundPivot;
        point = dirRotatePointAroundPivot + pivot;
        return point;
    }

    private float signA, signB, signC;

    /// <summary>
    /// Point-in-triangle test in the XY plane. Each sign gives the side of one edge the test point
    /// lies on, and the point counts as inside when all three agree, so the corners may come in
    /// either winding order.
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

    protected override void fire()
    {
        if (!snowEmitter.gameObject.activeSelf)
        {
            snowEmitter.gameObject.SetActive(true);
        }
        snowEmitter.isEmit = true;

        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i] != null)
            {
                effects[i].SetActive(true);
            }
        }

        // Base corners turn about the tower by its current z angle minus startAng, so a turret
        // turned 30 degrees since setParameters moves its cone by 30 degrees.
        point_0_Rotate = RotatePointAroundPivot(point_0_Base, cashTransform.position, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z - startAng));
        point_1_Rotate = RotatePointAroundPivot(point_1_Base, cashTransform.position, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z - startAng));
        point_2_Rotate = RotatePointAroundPivot(point_2_Base, cashTransform.position, Quaternion.Euler(cashTransform.eulerAngles.x, cashTransform.eulerAngles.y, cashTransform.eulerAngles.z - startAng));

        for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
        {
            if (tank_controller.currentTanks[i] != null)
            {
                currentEnemies = tank_controller.currentTanks[i];
                deltaX = currentEnemies.position.x - cashTransform.position.x;
                deltaY = currentEnemies.position.y - cashTransform.position.y;

                // A box check on x and y offsets between antiR and r runs before the triangle
                // test, so an enemy must pass both.
                if (deltaX > antiR && deltaX < r && deltaY < r && deltaY > antiR && IsColide(point_0_Rotate, point_1_Rotate, point_2_Rotate, currentEnemies.position))
                {
                    currentEnemiesController = currentEnemies.GetComponent<enemies_controller>();
                    // Slow scales with 1/vFire minus timeShoot. With vFire = 2 and timeShoot at
                    // 0.1, the factor is 0.5 - 0.1 = 0.4, so damage 10 gives slow(4).
                    currentEnemiesController.slow(damage * (1f / vFire - timeShoot));
                }
            }
        }

        // Ships are checked only when isShipTypeTargetFind is set.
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
                        currentEnemiesController.slow(damage * (1f / vFire - timeShoot));
                    }
                }
            }
        }

        // Resetting timeShoot to the full interval makes the next fire's factor measure only the
        // change since this one.
        timeShoot = 1f / vFire;
    }

    protected override void searchTarget()
    {
        snowEmitter.isEmit = false;
        base.searchTarget();
    }
}
