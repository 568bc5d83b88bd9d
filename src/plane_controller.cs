/*
 * Runs an air enemy on top of enemies_controller. The static currentPlanes list tracks active
 * planes through OnEnable and OnDisable, so ClearCurrentPlanes must create it before any plane is
 * enabled. refresh chooses a random variant of air road numRoad, avoiding the previous plane's
 * variant on that road when more than one exists. It then places the plane at the first point,
 * facing the second. Update moves it only while ISPLAY is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class plane_controller : enemies_controller
{
    public static float planeRotateSpeed = 0.08f;

    public static List<int> prevRoad;
    private int subNumRoad;//Направление
    private float ang;//угол плоскости

    public static List<Transform> currentPlanes;//Список всех активных

    void OnEnable()
    {
        currentPlanes.Add(cashTransform);
    }
    void OnDisable()
    {
        currentPlanes.Remove(cashTransform);
    }
    public static void ClearCurrentPlanes()
    {
        currentPlanes = new List<Transform>();
    }

    public override void init(int type)
    {
        base.init(type);
        // Planes are grouped under the child of level_factory.planes that matches their type.
        cashTransform.parent = level_factory.planes.GetChild(type);
        rotationSpeed = planeRotateSpeed;
    }

    public override void refresh(int numRoad, float lives, float speed,int price)
    {
        base.refresh(numRoad, lives, speed, price);
        // Pads with -1 so any road index is valid; -1 never matches a variant.
        while (prevRoad.Count<=numRoad) {
            prevRoad.Add(-1);
        }
        subNumRoad = Random.Range(0, level_factory.road.airRoad[numRoad].Count);
        // Re-rolls until the variant differs from the last one; single-variant roads skip the
        // loop. Example: with 3 variants and a previous pick of 1, the result is 0 or 2.
        while (prevRoad[numRoad] == subNumRoad && level_factory.road.airRoad[numRoad].Count > 1)
        {
            subNumRoad = Random.Range(0, level_factory.road.airRoad[numRoad].Count);
        }
        prevRoad[numRoad] = subNumRoad;
        road = level_factory.road.airRoad[numRoad][subNumRoad];
        cashTransform.position = road[0];
        // The road must have at least two points to set the starting heading.
        ang = Mathf.Atan2(road[1].y - road[0].y, road[1].x - road[0].x) * Mathf.Rad2Deg;
        cashTransform.rotation = Quaternion.Euler(0, 0, ang); 
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            move();
        }
    }
}
