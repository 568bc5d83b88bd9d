/*
 * A homing rocket. Each frame it turns toward its target at a rate tied to its speed, snapping to
 * the exact angle within ±3 degrees, and moves forward along its local x axis. If the target is
 * deactivated, the rocket drops it and searches again with the base class's findNewTarget. The
 * base class's collideTarget triggers bang, which damages the target and spawns an explosion when
 * setDamage returns true.
 */
using UnityEngine;

public class rocket0_controller : rocket_controller
{

		float angv, deltaAng, ang;
	    float pogrAng = 3, antiPogrAng = -3;
	    /// <summary>
	    /// This is the number of degrees per radian, used to convert the result of Atan2.
	    /// </summary>
	    float radDeg = 57.29578f;

	    public override void Init(int type)
	    {
	        base.Init(type);
	        // The rocket searches a ±100 box first, then a ±300 box, and accepts only targets
	        // within a distance of 300 (sqR = 90000).
	        r = 300;
	        antiR = -r;
	        sqR =r*r;
	        minR = 100;
	        antiMinR =-minR; 
	    }

	    public override void Refresh(Vector3 pos,float ang, Transform newTarget, float damage, float v0)
	    {
	        base.Refresh(pos, ang, newTarget, damage, v0);

	        // For example, v0 = 2 gives base speed v = 200 and a turn rate of 350 degrees per
	        // second.
	        angv = 1.75f*v;
	    }

	    void Update()
		{
            if (GameParametrs.ISPLAY)
            {
    	        if ( targetTransform != null)
    	        {
    	           
    	         if (targetGameObject.activeSelf == false)
    	            {
    	                targetTransform = null;
    	                findNewTarget();
    	            }else
    	            {
                       ang = Mathf.Atan2(targetTransform.position.y - cashTransform.position.y, targetTransform.position.x - cashTransform.position.x) * radDeg;
    	                // Atan2 returns -180..180 degrees. Adding 360 to negative values matches
    	                // the 0..360 range of eulerAngles.z.
    	                if (ang < 0)
    	                {
                           ang += 360;
    	                }
    	                deltaAng = cashTransform.eulerAngles.z - ang;
    	                // Near the 0/360 seam the difference can be large even when the headings
    	                // are close, for example 359 - 1 = 358. RotateTowards still turns the
    	                // short way in that case.
    	                if ( deltaAng>pogrAng|| deltaAng<antiPogrAng)
    	                {
                            cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, Quaternion.Euler(0, 0, ang), angv * Time.deltaTime);
    	                }else 
    	                {
                            cashTransform.rotation = Quaternion.Euler(0, 0, ang);
    	                }
    	              collideTarget();
    	            }
    	            
    	        }else
    	        {
    	            findNewTarget();
    	        }
    	        // The rocket moves forward every frame, even while it has no target.
    	        cashTransform.Translate(v*Time.deltaTime, 0, 0);
            }
        }

	     protected override void bang(enemies_controller tank)
	    {
	        // The explosion, of size 80 at the target, appears only when setDamage returns true.
	        if ( tank.lifeLine_controller.setDamage(damage))
	            level_factory.createBang(targetTransform.position, BangController.idMidleStart,BangController.idBigStart, 80);
	    }
}
