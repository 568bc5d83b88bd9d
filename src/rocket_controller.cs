/*
 * The base class for pooled rockets. Init runs once per rocket: it parents the rocket under
 * level_factory.rockets by type, raises the counts in level_loader.needBangs, prepares its trails
 * and deactivates it. Refresh launches the rocket from the pool with a position, angle, target,
 * damage and speed. Subclass Update methods move the rocket and call findNewTarget and
 * collideTarget, and collideTarget hands off to the virtual bang. Targets and area damage use the
 * static lists of tanks, ships and planes.
 */
using UnityEngine;
using System.Collections.Generic;

public class rocket_controller : MonoBehaviour
{
		
		protected int  type ;
	    protected float v;
	    protected float r;
	    protected float damage;
		/// <summary>
		/// sqR caps the accepted squared distance in findNewTarget. minR and r are the half-widths
		/// of its inner and outer search boxes, and the anti fields are their negations. Subclasses
		/// set all of these in Init.
		/// </summary>
		protected float sqR, minR, antiMinR, antiR;
	    
	
	    protected Transform cashTransform;
	      
		  protected  Transform targetTransform;
		protected  GameObject targetGameObject;
	    
	    /// <summary>
	    /// These flags add ships and planes to targeting and area damage. Tanks are always
	    /// included.
	    /// </summary>
	    public bool isAirTypeTargetFind, isShipTypeTargetFind;
	    
		 enemies_controller enemy_controller;
		protected  int distCollide;
	    /// <summary>
	    /// This is the half-width of the square hit box around the target, in world units.
	    /// </summary>
	    public int distCollideRoot;
	    int antiDistCollideRoot;
	    public  List<Transform>    trail;
		public int idTrail;
	    /// <summary>
	    /// The time_life component is refreshed on every hit and on every successful retarget.
	    /// </summary>
	    time_life timer;
	    

	    /// <summary>
	    /// Subtracting this vector shifts each launch position one unit toward negative z.
	    /// </summary>
	    private Vector3 posCorrection = new Vector3(0,0,1);


	    public virtual void Init(int type)
		    {
				cashTransform = transform;
				    this.type = type;
			        // Each rocket type is grouped under its own child of level_factory.rockets,
			        // selected by index.
			        transform.parent = level_factory.rockets.GetChild(type);
                int length = level_factory.bangs.childCount;
                // The loop starts at 1, so entry 0 is skipped. Each initialized rocket adds one to
                // every needBangs entry from 1 to childCount - 1.
                for (int i = 1; i < length; i++)
                {
                    level_loader.needBangs[i]++;
                }
			        // distCollideRoot must be set before Init, because its square and negation are
			        // cached here.
			        distCollide = distCollideRoot*distCollideRoot;
			        antiDistCollideRoot = -distCollideRoot;
			        timer = cashTransform.GetComponent<time_life>();
					for(int i =0; i< trail.Count; i++)
					{
						trail[i].GetComponent<TrailCreator>().Init(idTrail);
					}
					// Pooled rockets start inactive. Refresh activates them.
					gameObject.SetActive(false);
		    }

	
	    public virtual void Refresh(Vector3 pos,float ang, Transform newTarget, float damage, float v0)
	    {
	        // The rocket is activated before it is placed, so OnEnable-driven components see the
	        // new launch.
	        cashTransform.gameObject.SetActive(true);
	        cashTransform.position = pos- posCorrection;
	        cashTransform.rotation = Quaternion.Euler(0, 0, ang);
	        targetTransform = newTarget;
			// newTarget must not be null. Its GameObject and enemies_controller are cached so
			// per-frame activeSelf checks and bang do not need to look them up.
			targetGameObject = targetTransform.gameObject;
		enemy_controller= 	targetTransform.GetComponent<enemies_controller>();
		
	        // For example, v0 = 1.5 gives 150 world units per second.
	        v = 100*v0;
	        this.damage = damage;
			for(int i =0; i< trail.Count; i++)
			{
				trail[i].GetComponent<TrailCreator>().Refresh(v);
			}
	    }

	    /// <summary>
	    /// The search runs in two passes, each keeping the nearest candidate whose squared distance
	    /// is below min, which starts at sqR. Only if the ±minR box yields nothing is the wider ±r
	    /// box tried. Worked example with minR 100, r 300 and sqR 90000: an offset of (50, 50) wins
	    /// in pass one (5000). An offset of (250, 0) is found only in pass two (62500). An offset
	    /// of (280, 280) passes the box but is rejected (156800 &gt; 90000). If nothing is found,
	    /// targetTransform keeps its previous value.
	    /// </summary>
	    protected void findNewTarget()
	    {
			bool isFind = false;
	        float min = sqR, dist;
	        Transform currentTransform;
	        for (int i = tank_controller.currentTanks.Count-1; i >=0 ; i--)			
	            {
					// Null tank entries are skipped.
					if(tank_controller.currentTanks[i] != null)
					{
						currentTransform = tank_controller.currentTanks[i];		
			             float deltaX = currentTransform.position.x - cashTransform.position.x;
			             float deltaY = currentTransform.position.y - cashTransform.position.y;
			             if ( deltaX <minR && deltaX >antiMinR )
			             {
			                if ( deltaY <minR && deltaY >antiMinR )
			                {
			                    dist = (cashTransform.position - currentTransform.position).sqrMagnitude;
			                    if (dist < min)
			                    {
			                        min = dist;
			                        targetTransform = currentTransform;
									isFind = true;
			                    }
			                }
			            }
					}
	        }

	        // Ships are searched only when isShipTypeTargetFind is set.
	        if(isShipTypeTargetFind)
	        {
	            for (int i =  ship_controller.currentShips.Count-1; i >=0 ; i--)  
	            {
	                currentTransform = ship_controller.currentShips[i];    
	                 float deltaX = currentTransform.position.x - cashTransform.position.x;
	                 float deltaY = currentTransform.position.y - cashTransform.position.y;
	                 if ( deltaX<minR && deltaX >antiMinR )
	                 {
	                    if ( deltaY <minR && deltaY >antiMinR )
	                    {
	                        dist = (cashTransform.position - currentTransform.position).sqrMagnitude;
	                        if (dist < min)
	                        {
	                            min = dist;
	                            targetTransform = currentTransform;
	                            isFind = true;
	                        }
	                    }
	                }
	            }
	        }

	        // Planes are searched only when isAirTypeTargetFind is set.
	        if(isAirTypeTargetFind)
	        {
	            for (int i =  plane_controller.currentPlanes.Count-1; i >=0 ; i--)  
	            {
	                currentTransform = plane_controller.currentPlanes[i];    
	                 float deltaX = currentTransform.position.x - cashTransform.position.x;
	                 float deltaY = currentTransform.position.y - cashTransform.position.y;
	                 if ( deltaX<minR && deltaX >antiMinR )
	                 {
	                    if ( deltaY <minR && deltaY >antiMinR )
	                    {
	                        dist = (cashTransform.position - currentTransform.position).sqrMagnitude;
	                        if (dist < min)
	                        {
	                            min = dist;
	                            targetTransform = currentTransform;
	                            isFind = true;
	                        }
	                    }
	                }
	            }
	        }

	        // min is still sqR here because nothing was accepted, so the wider pass uses the same
	        // distance cap.
	        if (!isFind)
	        {
	            for ( int i = tank_controller.currentTanks.Count-1; i >=0 ; i--)			
	            {
					if(tank_controller.currentTanks[i] != null)
					{
						currentTransform = tank_controller.currentTanks[i];				
			            float deltaX = currentTransform.position.x - cashTransform.position.x;
			            float deltaY = currentTransform.position.y - cashTransform.position.y;
			            if ( deltaX<r && deltaX >antiR )
			            {
			                if ( deltaY <r && deltaY >antiR )
			                {
			                    dist = (cashTransform.position - currentTransform.position).sqrMagnitude;
			                    if (dist < min)
			                    {
			                        min = dist;
			                        targetTransform = currentTransform;
			                        isFind = true;
			                    }
			                }
			            }
					}
	            }
	            if(isShipTypeTargetFind)
	            {
	                for (int i =  ship_controller.currentShips.Count-1; i >=0 ; i--)  
	                {
	                    currentTransform = ship_controller.currentShips[i];    
	                    float deltaX = currentTransform.position.x - cashTransform.position.x;
	                    float deltaY = currentTransform.position.y - cashTransform.position.y;
	                    if ( deltaX<r && deltaX >antiR )
	                    {
	                        if ( deltaY <r && deltaY >antiR )
	                        {
	                            dist = (cashTransform.position - currentTransform.position).sqrMagnitude;
	                            if (dist < min)
	                            {
	                                min = dist;
	                                targetTransform = currentTransform;
	                                isFind = true;
	                            }
	                        }
	                    }
	                }
	            }

	             if(isAirTypeTargetFind)
	            {
	                for (int i =  plane_controller.currentPlanes.Count-1; i >=0 ; i--)  
	                {
	                    currentTransform = plane_controller.currentPlanes[i];    
	                    float deltaX = currentTransform.position.x - cashTransform.position.x;
	                    float deltaY = currentTransform.position.y - cashTransform.position.y;
	                    if ( deltaX<r && deltaX >antiR )
	                    {
	                        if ( deltaY <r && deltaY >antiR )
	                        {
	                            dist = (cashTransform.position - currentTransform.position).sqrMagnitude;
	                            if (dist < min)
	                            {
	                                min = dist;
	                                targetTransform = currentTransform;
	                                isFind = true;
	                            }
	                        }
	                    }
	                }
	            }
	        }
			// On success, the rocket's life timer restarts and the new target's GameObject and
			// enemies_controller are cached. These are the values collideTarget and the subclass
			// Update methods read.
			if(isFind)
			{
				timer.refresh();
				targetGameObject = targetTransform.gameObject;
				enemy_controller= 	targetTransform.GetComponent<enemies_controller>();
				
			}
	    }

	    private  float deltaY, deltaX;

	    /// <summary>
	    /// This is a square hit test with strict bounds, so targetTransform must be non-null. With
	    /// distCollideRoot = 10, an offset of (9, -9) hits and (10, 0) misses. On a hit, the rocket
	    /// is deactivated before bang runs, so bang executes on an inactive object.
	    /// </summary>
	    protected virtual void collideTarget()
	    {
	        deltaY = cashTransform.position.y - targetTransform.position.y;
	        if (deltaY>antiDistCollideRoot && deltaY< distCollideRoot)
	        {
	             deltaX = cashTransform.position.x - targetTransform.position.x;
	            if (deltaX<distCollideRoot && deltaX>antiDistCollideRoot)
	            {
	                {
						timer.refresh();
	                   
	                cashTransform.gameObject.SetActive(false);
	                    
	                   bang( enemy_controller);
	                }
	            }
	        }
	    }
	        
	     /// <summary>
	     /// The base version does nothing. Each subclass decides what a hit does.
	     /// </summary>
	     protected   virtual void bang(enemies_controller tank)
	    {
		}
	        
	     protected   virtual void fire(Transform tank)
	        {

	        }

          /// <summary>
          /// Here r is the parameter, which shadows the field r, and distances are measured from
          /// cashTransform.position. Every enemy strictly inside the circle takes the full damage,
          /// with no falloff. With r = 50, an offset of (30, 40) gives 2500, which is not below
          /// 2500, so that enemy is spared; (30, 39) gives 2421 and is hit.
          /// </summary>
          protected  void multiDamage(Vector3 pos, float r, float damage)
          {
		float sqRmultiDamage = r*r;
		float distMultiDamage;
		 Transform current;
            // Tanks are always damaged, whatever the flags are set to.
            for (int i = tank_controller.currentTanks.Count-1; i >=0 ; i--)			
            {
                current = tank_controller.currentTanks[i];
                // Each axis is checked against ±r before the circle test, so most enemies are
                // dropped with no multiplication. A null entry is skipped.
                if(current != null && current.position.x - cashTransform.position.x > -r )
                {
                	if(current.position.x - cashTransform.position.x < r)
                	{
                		if(current.position.y - cashTransform.position.y < r)
                		{
                			if(current.position.y - cashTransform.position.y > -r)
                			{
								distMultiDamage = (cashTransform.position - current.position).sqrMagnitude;
								if (distMultiDamage < sqRmultiDamage)
								{
									current.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage);
								}
                			}
                		}
                	}
                }
            }
			// Planes take area damage only when isAirTypeTargetFind is set. The same
			// box-then-circle test is used.
			if(isAirTypeTargetFind)
	        {
	            for (int i =  plane_controller.currentPlanes.Count-1; i >=0 ; i--)  
	            {
	                current = plane_controller.currentPlanes[i];    
	                 if(current.position.x - cashTransform.position.x > -r )
	                {
	                	if(current.position.x - cashTransform.position.x < r)
	                	{
	                		if(current.position.y - cashTransform.position.y < r)
	                		{
	                			if(current.position.y - cashTransform.position.y > -r)
	                			{
									distMultiDamage = (cashTransform.position - current.position).sqrMagnitude;
									if (distMultiDamage < sqRmultiDamage)
									{
										current.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage);
									}
	                			}
	                		}
	                	}
	                }
	            }
	        }

	        // Ships take area damage only when isShipTypeTargetFind is set.
	        if(isShipTypeTargetFind)
	        {
	            for (int i =  ship_controller.currentShips.Count-1; i >=0 ; i--)  
	            {
	                current = ship_controller.currentShips[i];    
	                 if(current.position.x - cashTransform.position.x > -r )
	                {
	                	if(current.position.x - cashTransform.position.x < r)
	                	{
	                		if(current.position.y - cashTransform.position.y < r)
	                		{
	                			if(current.position.y - cashTransform.position.y > -r)
	                			{
									distMultiDamage = (cashTransform.position - current.position).sqrMagnitude;
									if (distMultiDamage < sqRmultiDamage)
									{
										current.GetComponent<enemies_controller>().lifeLine_controller.setDamage(damage);
									}
	                			}
	                		}
	                	}
	                }
	            }
	        }
		}
		
	     /// <summary>
	     /// When the rocket leaves the camera's view, each trail is told to stop.
	     /// </summary>
	     void OnBecameInvisible()
    	{
       		for(int i =0; i< trail.Count; i++)
			{
				trail[i].GetComponent<TrailCreator>().DeActivateToVisible();
			}
    	}

    	 /// <summary>
    	 /// When the rocket becomes visible again, each trail is switched back on.
    	 /// </summary>
    	 void OnBecameVisible()
    	{

       		for(int i =0; i< trail.Count; i++)
			{
				trail[i].GetComponent<TrailCreator>().ActivateToVisible();
			}
    	}

}
