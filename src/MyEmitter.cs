/*
 * Keeps a pool of ParticleLife children under this transform and, while the game is playing,
 * relaunches one inactive child at a fixed interval. That happens only while isEmit is set and the
 * renderer is visible. PrepareParticles runs once from Start: it caches and hides the children and
 * sets the interval to 1/numParticles seconds. It also moves the transform's local x offset into
 * gunLenght, so each particle starts gunLenght ahead along the parent's z angle plus a random
 * spread of ±deltaAngle degrees.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MyEmitter : MonoBehaviour   
{
	
	private List<Transform> particlesTransform;
	private Transform cashTransform, towerTransform;
	private float gunLenght;
	
    private List<ParticleLife> particles;
    private List<GameObject> particlesGo;
    private float deltaPosition =  0.0001f, maxDeltaPosition = 0.001f;
    public float time, speed, startScale, speedScale, angle, deltaAngle;
	public int numParticles;
	
	public bool isEmit;
    private float timeToEmission0, timeToEmission, currentDeltaPosition;

    private bool isVisible;
	
	void Start()
	{
		PrepareParticles();
	}

    void OnDisable()
    {
        // Stopping emission and hiding every child means that when the object is re-enabled, all
        // pooled particles are free again.
        isEmit = false;
    	int numChilds = transform.childCount;
        for (int i = 0; i < numChilds; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void SetTime(float r)
    {
        // This is the lifetime needed to cover distance r at the configured speed. For example, r
        // = 200 and speed = 50 give time = 4 seconds.
        time = r/speed;
    }
	private void PrepareParticles()
	{
		cashTransform = transform;
		towerTransform = cashTransform.parent;
		particles = new List<ParticleLife>();
		particlesGo = new List<GameObject>();
		int numChilds = cashTransform.childCount;
		for(int i = 0; i< numChilds; i++)
		{
			// Every child must carry a ParticleLife. Index i in particles and in particlesGo
			// refers to the same child.
			particles.Add(cashTransform.GetChild(i).GetComponent<ParticleLife>());
			particlesGo.Add(particles[i].gameObject);
			particlesGo[i].SetActive(false);
		}
         // For example, numParticles = 20 gives one emission every 0.05 seconds.
         timeToEmission0 = 1f/numParticles;
        timeToEmission = timeToEmission0;
        // The emitter's local x offset is taken as the muzzle length and then zeroed. The emitter
        // therefore sits on the parent's pivot, and particles are pushed out by gunLenght
        // themselves.
        gunLenght = cashTransform.localPosition.x;
        cashTransform.localPosition = new Vector3(0, 0, cashTransform.localPosition.z);
	}

      private bool IsTimeToEmission()
    {
        timeToEmission -= Time.deltaTime;
        // Only one emission fires per frame, even when deltaTime covers several intervals. The
        // leftover time is discarded rather than carried over.
        if (timeToEmission < 0)
        {
        timeToEmission = timeToEmission0;         
            return true;
        }

        return false;
    }
	
	void Update() 
	{
        if (GameParametrs.ISPLAY)
        {
    		// The world rotation is cleared every frame so the emitter does not turn with the
    		// parent. The firing angle is passed to each particle explicitly instead.
    		cashTransform.rotation = Quaternion.Euler( Vector3.zero);
    		// Because of short-circuit evaluation, the interval timer only runs down while isEmit
    		// is true. It still resets on schedule while the emitter is off-screen.
    		if(isEmit&& IsTimeToEmission() && isVisible)
    		{
    			int count = particles.Count ;
    			for (int i =0; i < count; i++)	
    			{
    				// The first inactive child is reused. If all children are active, no particle
    				// is emitted this tick.
    				if( !particlesGo[i].activeSelf)
    				{
                        particles[i].Set( transform.position, speed, time, startScale, speedScale, towerTransform.eulerAngles.z +  UnityEngine.Random.Range(-deltaAngle, deltaAngle), gunLenght);
    					break;
    				}
    			}
    		}
        }    		
	}

    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }
}
