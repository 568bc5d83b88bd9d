/*
 * Lays marker prefabs along enemy paths. Each makeTrails call creates a parent under level/roads
 * named for the path type, one child per road, and walks each road's points, dropping a marker at
 * every fixed-length step. At each step the heading turns toward the current point by at most the
 * step length times the type's rotation speed, so markers bend through corners instead of jumping
 * to them. The list-of-lists overload first copies the ...Relise fields into the working
 * distances; the nested overload uses the fields as they stand.
 */
using UnityEngine;
using System.Collections.Generic;

public class trail_make : MonoBehaviour
{
	public float distToNextSegment; // дистанция между следами
	public bool isReverse;


	Vector3 curPosition; // точка за которой оставлен след (позиция в которой создается следующий по счёту трэйл)
	float distTrail; // Расстояние за которым создается новый трэйл

	/// <summary>
	/// Step length per path type, copied into distTrail for each marker.
	/// </summary>
	public float distGroundTrail;
	public float distAirTrail;
	public float distWaterTrail; 

	public float distToNextSegmentRelise; // дистанция между следами
	public float distGroundTrailRelise;
	public float distAirTrailRelise;
	public float distWaterTrailRelise;

	public void makeTrails(List<List<Vector3>> road, int type)
	{
		distToNextSegment = distToNextSegmentRelise;
		distGroundTrail = distGroundTrailRelise;
		distAirTrail = distAirTrailRelise;
		distWaterTrail = distWaterTrailRelise;

		GameObject parentRoad = new GameObject();
		parentRoad.transform.SetParent(GameObject.Find ("level/roads").transform);
		if (type == 0)
			parentRoad.name = "ground road";
		if (type == 1)
			parentRoad.name = "air road";
		if (type == 2)
			parentRoad.name = "ship road";
		for (int j = 0; j < road.Count; j++) 
		{
			GameObject paternRoad = new GameObject ();
			paternRoad.transform.SetParent(parentRoad.transform);
			paternRoad.name = "road_" + j;
			// The starting heading runs from the first point to the second, so each road needs at
			// least two points.
			float angle = Mathf.Atan2 (road [j] [1].y - road [j] [0].y, road [j] [1].x - road [j] [0].x) * Mathf.Rad2Deg;
			curPosition = new Vector3 (road [j] [0].x, road [j] [0].y);
			int iter = 0;
			for (int i = 0; i < road [j].Count; i++)
			{
				int k = 0; 
				// Steps until within distToNextSegment of point i, then moves on. k caps a point
				// at 150 markers, so a walker whose turn rate keeps it circling a point stops
				// there.
				while ((curPosition - road[j][i]).sqrMagnitude > distToNextSegment * distToNextSegment && k < 150) 
				{
					k++;
					GameObject newTrail = null;
					float angularSpeed = 0f;
					if (type == 0) //наземный транспорт
					{
						distTrail = distGroundTrail;
						newTrail = (GameObject)Instantiate (Resources.Load("prefabs/interface/trail_road"));
						angularSpeed = distTrail * tank_controller.tankRotateSpeed;
						// Markers sit at z -5 for ground, -6 for air and 1.8 for ships. Because
						// curPosition is rebuilt from a Vector2 after each step, the offset does
						// not build up.
						curPosition -= new Vector3(0, 0, 5);
					}
					if (type == 1) //воздух
					{
						distTrail = distAirTrail;
						newTrail = (GameObject)Instantiate (Resources.Load("prefabs/interface/trail_air"));
						angularSpeed = distTrail * plane_controller.planeRotateSpeed;
						curPosition -= new Vector3(0, 0, 6);
					}
					if (type == 2) //вода
					{
						distTrail = distWaterTrail;
						newTrail = (GameObject)Instantiate (Resources.Load("prefabs/interface/trail_ship"));
						angularSpeed = distTrail * ship_controller.shipRotateSpeed;
						curPosition -= new Vector3(0, 0, -1.8f);
					}

					newTrail.transform.SetParent(paternRoad.transform);
					newTrail.transform.position = curPosition;
					newTrail.transform.rotation = Quaternion.Euler (0, 0, angle);
					if (isReverse)
					{
						newTrail.transform.localScale = new Vector3(1f, -1f, 1f);
					}
					// A heading that truncates to ±180 also flips the marker in y, as isReverse
					// does for every marker.
					if ((int)angle == 180 || (int)angle == -180)
					{
						newTrail.transform.localScale = new Vector3(1f, -1f, 1f);
					}
					// For example, step 0.5 and rotate speed 60 allow 30 degrees per marker, so a
					// target 90 degrees off takes three markers to face.
					angle = Mathf.Atan2 (road [j] [i].y - curPosition.y, road [j] [i].x - curPosition.x) * Mathf.Rad2Deg;
					angle = Quaternion.RotateTowards (newTrail.transform.rotation, Quaternion.Euler (0, 0, angle), angularSpeed).eulerAngles.z;
					curPosition = new Vector2 
						(curPosition.x + distTrail * Mathf.Cos(angle * Mathf.Deg2Rad), 
							curPosition.y + distTrail * Mathf.Sin(angle * Mathf.Deg2Rad));

					iter++;
				}
			}
		}
	}

	/// <summary>
	/// Same walk one nesting level deeper: one child per outer entry holds all its roads, uses the
	/// trail_0/1/2 prefabs and never flips markers.
	/// </summary>
	public void makeTrails(List<List<List<Vector3>>> road, int type)
	{
		GameObject parentRoad = new GameObject ();
		parentRoad.transform.SetParent(GameObject.Find ("level/roads").transform);
		if (type == 0)
			parentRoad.name = "ground road";
		if (type == 1)
			parentRoad.name = "air road";
		if (type == 2)
			parentRoad.name = "ship road";

		for (int l = 0; l < road.Count; l++)
		{
			GameObject paternRoad = new GameObject ();
			paternRoad.transform.SetParent(parentRoad.transform);
			paternRoad.name = "road_" + l;
			for (int j = 0; j < road[l].Count; j++) 
			{
				float angle = Mathf.Atan2 (road [l] [j][1].y - road [l] [j][0].y, road [l] [j][1].x - road [l] [j][0].x) * Mathf.Rad2Deg;
				curPosition = new Vector3 (road [l] [j][0].x, road [l] [j][0].y);
				int iter = 0;
				for (int i = 0; i < road [l] [j].Count; i++) {
					int k = 0; 
					// distToNextSegment here is whatever the field already holds, from the
					// inspector or an earlier call of the other overload.
					while ((curPosition - road [l] [j] [i]).sqrMagnitude > distToNextSegment * distToNextSegment && k < 150) {
						k++;
						GameObject newTrail = null; 
						float angularSpeed = 0f;
						if (type == 0) //наземный транспорт
						{
							distTrail = distGroundTrail;
							newTrail = (GameObject)Instantiate (Resources.Load("prefabs/interface/trail_0"));
							angularSpeed = distTrail * tank_controller.tankRotateSpeed;
							curPosition -= new Vector3(0, 0, 5);
						}
						if (type == 1) //воздух
						{
							distTrail = distAirTrail;
							newTrail = (GameObject)Instantiate (Resources.Load("prefabs/interface/trail_1"));
							angularSpeed = distTrail * plane_controller.planeRotateSpeed;
							curPosition -= new Vector3(0, 0, 6);
						}
						if (type == 2) //вода
						{
							distTrail = distWaterTrail;
							newTrail = (GameObject)Instantiate (Resources.Load("prefabs/interface/trail_2"));
							angularSpeed = distTrail * ship_controller.shipRotateSpeed;
							curPosition -= new Vector3(0, 0, -1.8f);
						}

						newTrail.transform.SetParent(paternRoad.transform);
						newTrail.transform.position = curPosition;
						newTrail.transform.rotation = Quaternion.Euler (0, 0, angle);
						angle = Mathf.Atan2 (road[l] [j] [i].y - curPosition.y, road[l] [j] [i].x - curPosition.x) * Mathf.Rad2Deg;
						angle = Quaternion.RotateTowards (newTrail.transform.rotation, Quaternion.Euler (0, 0, angle), angularSpeed).eulerAngles.z;
						curPosition = new Vector2 
							(curPosition.x + distTrail * Mathf.Cos(angle * Mathf.Deg2Rad), 
								curPosition.y + distTrail * Mathf.Sin(angle * Mathf.Deg2Rad));

						iter++;
					}
				}
			}
		}
	}

} // END class trail_make : MonoBehaviour <<<<<<<<<<<<<<<<<<<<<<< END OF FILE
