/*
 * Spawns trail pieces behind this object at a fixed spacing. Init measures one trail sprite,
 * Refresh turns that width and a speed into a spawn interval, and Update spawns a piece whenever
 * the interval elapses while the game is playing and the creator is visible.
 */
using UnityEngine;

public class TrailCreator : MonoBehaviour
{
	private int idTrail;
	private float updateTrail0;
	private float updateTrail;
	private float speed;
	private float size;
	private Transform cashTransform;
	public float crossAspect;
	public int needNumTrail;
	private bool isVisible = false;
	public bool isLifeEmmiter;
	private Color colorEmmiter;
	private float timeLifeTrail;

	public void Init(int idTrail)
	{
		this.idTrail = idTrail;

		cashTransform = transform;

		// Adds this creator's needNumTrail to the shared tally for this trail id; every Init call
		// adds again.
		level_loader.needTrails[idTrail] += needNumTrail;

		size = ((GameObject)Resources.Load ("prefabs/trails/trail_" + idTrail)).GetComponent<SpriteRenderer> ().sprite.bounds.size.x;
        // Width of one trail sprite in world units, divided by crossAspect.
        size /= crossAspect;

        isVisible = false;
	}

	public void Refresh(float speed)
	{
		this.speed = speed;

		updateTrail = 0;
		// Seconds needed to move one scaled sprite width at this speed. For example, size 0.5 at
		// speed 2 spawns every 0.25 s.
		updateTrail0 = size / speed;
	}

	public void SetLifeEmmiterParametrs(Color color, float time)
	{
		colorEmmiter = color;
		timeLifeTrail = time;
	}

	void Update()
	{
		if(GameParametrs.ISPLAY)
		{
			if(isVisible)
			{
				createTrails ();
			}
		}
	}

	private void createTrails()
	{
		updateTrail -= Time.deltaTime;
		// Countdown. Right after Refresh, updateTrail is 0, so the next frame goes negative and
		// spawns immediately.
		if (updateTrail < 0f) updateTrail = updateTrail0;
		else return;

		// Life emitters pass the color and lifetime from SetLifeEmmiterParametrs instead of the
		// current z rotation.
		if(! isLifeEmmiter)
			level_factory.createTrail(idTrail, cashTransform.position, cashTransform.rotation.eulerAngles.z);
		else
			level_factory.createTrail(idTrail, cashTransform.position, colorEmmiter, timeLifeTrail);
	}

	public void ActivateToVisible()
	{
		isVisible = true;
    }

	public void DeActivateToVisible()
	{
		isVisible = false;
    }
}
