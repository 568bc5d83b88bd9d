using UnityEngine;

public class bomb1_controller : bomb_controller
{
    public override void init(int type)
    {
        base.init(type);
    }

    protected override void fire(Transform tank)
    {
        // Every target inside the radius takes the full damage.
        tank.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage);
    }

    /// <summary>
    /// Damages every tank and ship within r of the bomb, spawns a big bang with diameter 2r at the
    /// first child's position, then hides the bomb for reuse.
    /// </summary>
    void Bang()
    {
        multiDamage(cashTransform.position, r, damage);
        level_factory.createBang(transform.GetChild(0).position, BangController.idBigStart, level_factory.bangs.childCount, 2f * r);
        this.gameObject.SetActive(false);
    }
}
