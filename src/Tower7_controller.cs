/*
 * Fires rockets in turn from each child of cashTransform named "tool", and reports damage scaled
 * by 3.5 / maxDamage for the current and next level. init must run first to fill the muzzle list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tower7_controller : tower_controller {
	int currentTool;
	/// <summary>
	/// Muzzle points in child order; currentTool is an index into this list.
	/// </summary>
	List<Transform> tool = new List<Transform>();
	
	public override void init(int type, int level){
		base.init (type, level);
		currentTool = 0;
		for(int i=0;i<cashTransform.childCount;i++){
			if(cashTransform.GetChild(i).name.Equals("tool"))
				tool.Add(cashTransform.GetChild(i));
		}
	}

	protected override void fire(){      
		for (int i=0;i<effects.Count;i++){
			if (effects[i]!=null)
				effects[i].SetActive(true);
		}

		// The shot interval is the reciprocal of the fire rate, so vFire 2 gives 0.5.
		timeShoot= 1.0f/vFire;
		for (int i=0;i<effects.Count;i++){
			if (effects[i]!=null)
				effects[i].SetActive(true);
		}
		createRocket ();
	}

	private void createRocket(){
		level_factory.createRocket (2, tool[currentTool].position, cashTransform.rotation.eulerAngles.z, targetTransform, damage, vBullet);
		// Round-robin step: with three tools the index runs 0, 1, 2, 0.
		if (currentTool < tool.Count - 1){
			currentTool++;
		}else{
			currentTool = 0;
		}
	}

	public override float getDamageAmount(){
		// For example, damage 40 with maxDamage 80 gives 40 * 3.5 / 80 = 1.75.
		return damage * 3.5f/ maxDamage;
	}

	public override float getDamageUpdateAmount(){
		// Returns 0 when level is already the last row of the parameter table for this tower type.
		if (level + 1 < level_loader.towerParametrs [type].Count) {
			return level_loader.towerParametrs [type] [level + 1].damage / maxDamage * 3.5f;
		} else {
			return 0;
		}
	}
}
