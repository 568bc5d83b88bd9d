/*
 * Drives one pooled particle. Set places it gunLenght along the given angle, with a scale, a spin
 * and a lifetime, and then activates it. Each frame during play, Update grows the scale, moves the
 * particle forward, spins the inner child and deactivates the particle when its time runs out.
 * When play is paused, Update freezes the child's Animator instead.
 */
using UnityEngine;

public class ParticleLife : MonoBehaviour  {
	
	private Transform cashTransform;
	public  float rotationSpeed = 30;
	
	private float speed, time, time0 , speedScale;
	private Vector3 speedScaleVector, speedVector, rotationSpeedVector ;
	private Transform particleTransform;
	private Animator particleAnimator;
    private float speedParticleAnimator;
    private GameObject cashGameObject;

	public void Set(Vector3 position, float speed, float time, float scale, float speedScale, float ang,  float gunLenght)
	{
		
        this.speed= speed;
        time0 = time;
        this.time = time0;
        this.speedScale = speedScale;
		// The component cache is filled on the first Set only, so the first child must exist and
		// carry an Animator.
		if(cashTransform == null)
		{
			cashTransform = transform;
			particleTransform = cashTransform.GetChild(0);
            cashGameObject = gameObject;
			particleAnimator = particleTransform.GetComponent<Animator>();
            // With speed 1/time, a one-second animation spans the whole lifetime; for example,
            // time = 4 gives speed 0.25. This is computed only on the first Set, so later calls
            // with a different time keep the first speed.
            speedParticleAnimator = 1f/time;
			particleAnimator.speed = speedParticleAnimator; 
		}
		cashTransform.localScale =  new Vector3(scale, scale,1);
		cashTransform.rotation = Quaternion.Euler(0,0,ang);
        
		particleTransform.rotation = Quaternion.Euler(0,0, UnityEngine.Random.Range(0, 360));
		speedScaleVector = new Vector3(speedScale, speedScale, 0);
		speedVector = new Vector3(speed, 0,0);
		rotationSpeedVector = new Vector3(0,0, UnityEngine.Random.Range(-rotationSpeed, rotationSpeed));
		// The particle resets to its parent's origin and then steps gunLenght along its own
		// rotated x axis, which puts it at the muzzle.
		cashTransform.localPosition = Vector3.zero;
		cashTransform.Translate( gunLenght, 0, 0);
		
        gameObject.SetActive(true);
	} 

  
    void Update()
    {

        if (GameParametrs.ISPLAY)
        {
    		// This restores the animator speed each frame after a pause has set it to 0.
    		particleAnimator.speed = speedParticleAnimator;
            time -= Time.deltaTime;
            cashTransform.localScale += speedScaleVector * Time.deltaTime;
            cashTransform.Translate(speedVector * Time.deltaTime); 
    		particleTransform.eulerAngles +=  rotationSpeedVector * Time.deltaTime;
            // The particle stays inactive until the emitter calls Set on it again.
            if(time < 0)
            {			
                cashGameObject.SetActive(false);
            }
    	}else
    	{
    		particleAnimator.speed = 0; 
    	}
    }
	
}
