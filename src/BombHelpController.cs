/*
 * A pooled bomb that flies straight along its local x axis toward a randomly offset target and
 * explodes once it starts moving away from that point. Init parents it under the bombHelp child
 * for its type, raises the needed bang counts, sets up its trails and deactivates it. Refresh then
 * places, aims and reactivates it with new stats for each launch. While the game is playing,
 * Update runs the distance test before moving the bomb.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BombHelpController : MonoBehaviour
{
    protected int type;
    protected float v, r, damage, timeAttack;
    protected Transform cashTransform;
    protected Vector3 target;
    /// <summary>
    /// Largest random offset per axis added to the target point.
    /// </summary>
    public float pogreshnost;
    private float distPrev;
    public List<Transform> trail;
    public int idTrail;
    private bool isCanAttack;

    public virtual void Init(int type)
    {
        cashTransform = transform;
        this.type = type;
        transform.parent = level_factory.bombHelp.GetChild(type);
        // Starts at 1, so needBangs[0] is never raised.
        for (int i = 1; i < level_factory.bangs.childCount; i++)
            level_loader.needBangs[i]++;
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Init(idTrail);
        }
        gameObject.SetActive(false);
    }

    public virtual void Refresh(Vector2 targetPosition, Vector2 position, float ang, float v, float r, float damage, float timeAttack)
    {
        isCanAttack = false;
        // The target takes the bomb's own z, so distances compare only x and y.
        target = new Vector3(targetPosition.x, targetPosition.y, cashTransform.position.z);
        // The passed speed is scaled by 100 for movement, but the trails receive the unscaled
        // value.
        this.v = 100f * v;
        this.r = r;
        this.damage = damage;
        this.timeAttack = timeAttack;
        cashTransform.position = new Vector3(position.x, position.y, cashTransform.position.z);
        cashTransform.rotation = Quaternion.Euler(0f, 0f, ang);
        TranslateTargetRelateSpeed();
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Refresh(v);
        }
        cashTransform.gameObject.SetActive(true);
    }

    private void TranslateTargetRelateSpeed()
    {
        target += new Vector3(UnityEngine.Random.Range(-1f, 1f) * pogreshnost, UnityEngine.Random.Range(-1f, 1f) * pogreshnost);
        // Starting at twice the squared distance means the first check can never count as moving
        // away.
        distPrev = (cashTransform.position - target).sqrMagnitude * 2;
    }

    protected virtual bool isCanAttackTarget()
    {
        if (isCanAttack)
            return true;
        float dist = (cashTransform.position - target).sqrMagnitude;
        // Once the squared distance grows compared with the last frame, the bomb has passed its
        // closest approach; isCanAttack then stays true.
        if (distPrev < dist)
        {
            isCanAttack = true;
            return true;
        }
        else
        {
            distPrev = dist;
            return false;
        }
    }

    void FallBombs()
    {
        AttackTarget();
    }

    protected virtual void AttackTarget()
    {
        // Creates the bang at the first child's position with radius 2 * r, then returns the bomb
        // to the pool.
        level_factory.createBang(transform.GetChild(0).position, BangController.idBigStart, level_factory.bangs.childCount, 2 * r);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            if (isCanAttackTarget())
                FallBombs();
            // The move comes after the check, so each check sees the position from the previous
            // frame.
            cashTransform.Translate(v * Time.deltaTime, 0f, 0f);
        }
    }
}
