/*
 * An unguided rocket aimed at a point scattered randomly around its target at launch. Each frame
 * it flies straight and checks for its closest approach to that point. It explodes on the first
 * frame its distance grows, deals area damage within rDamage and returns itself to the pool.
 */
using UnityEngine;
using System;

public class rocket1_controller : rocket_controller
{
    public float rDamage;
    public float rPogreshnost;
    private Vector3 positionTarget;

		float distCollideTarget;
	    float distPrev = 1000000f;
	
	    public override void Init(int type)
	    {
	        base.Init(type);
	
	    }
	
	   
	    public override void Refresh(Vector3 pos,float ang, Transform newTarget, float damage, float v0)
	    {
	        base.Refresh(pos, ang, newTarget, damage, v0);


		    // Each axis is offset uniformly within ±rPogreshnost. For example, rPogreshnost = 20
		    // can aim anywhere in a 40 × 40 square centred on the target.
		    positionTarget = newTarget.position +new Vector3(UnityEngine.Random.Range(-1f,1f)*rPogreshnost, UnityEngine.Random.Range(-1f,1f)*rPogreshnost);
	    }
	
	   	void Update()
		{
            if (GameParametrs.ISPLAY)
            {
    	       	collideTarget();
    			cashTransform.Translate(v*Time.deltaTime, 0, 0);
            }
        }

         protected override void bang(enemies_controller enemy)
	    {
	        // The explosion size passed is twice the damage radius.
	        level_factory.createBang(cashTransform.position,BangController.idMidleStart,BangController.idBigStart, 2 * rDamage);
	        multiDamage(cashTransform.position, rDamage, damage);
	        // A large previous distance is restored so the next launch from the pool starts a
	        // fresh closest-approach check.
	        distPrev = 4000000;
	        cashTransform.gameObject.GetComponent<time_life>().refresh();
	        cashTransform.gameObject.SetActive(false);
	    }

	    protected override void collideTarget()
	    {
	        // The squared distance is tracked only inside a ±distCollideRoot box around the aim
	        // point.
	        if(Mathf.Abs(positionTarget.x - cashTransform.position.x)<distCollideRoot)
	        {
	             if(Mathf.Abs(positionTarget.y - cashTransform.position.y)<distCollideRoot)
	             {
	                distCollideTarget = (cashTransform.position - positionTarget).sqrMagnitude;
	                // The rocket fires on the first frame the squared distance grows. For example,
	                // 25 → 9 → 16 explodes at 16, one frame past the closest point.
	                if (distPrev < distCollideTarget)
	                {
	                    // There is no single victim, so null is passed; the damage comes from
	                    // multiDamage.
	                    bang(null);
	                }else
	                {
	                    distPrev = distCollideTarget;
	                }
	             }
	        }
	    }
}
