/*
 * Runs a ground enemy on top of enemies_controller. The static currentTanks list tracks active
 * tanks through OnEnable and OnDisable and must be created by ClearCurrentTanks first. refresh
 * picks a random variant of ground road numRoad, different from the last tank's variant on that
 * road when more than one exists. It then places the tank at the first point, facing the second.
 * Tanks use the fastest turn rate of the three enemy kinds.
 */
using UnityEngine;
using System.Collections.Generic;

public class tank_controller : enemies_controller
{
    public static float tankRotateSpeed = 0.5f;

    public static List<int> prevRoad;
    private int subNumRoad;//Направление
    private float ang;//угол плоскости

    public static List<Transform> currentTanks;//Список всех активных

    void OnEnable()
    {
        currentTanks.Add(cashTransform);
    }
    void OnDisable()
    {
        currentTanks.Remove(cashTransform);
    }
    public static void ClearCurrentTanks()
    {
        currentTanks = new List<Transform>();
    }

    public override void init(int type)
    {
        base.init(type);
        // Tanks are grouped under the child of level_factory.tanks that matches their type.
        cashTransform.parent = level_factory.tanks.GetChild(type);
        rotationSpeed = tankRotateSpeed;
    }

    public override void refresh(int numRoad, float lives, float speed,int price)
    {
        base.refresh(numRoad, lives, speed, price);
        subNumRoad = Random.Range(0, level_factory.road.road[numRoad].Count);
        // Padding with -1 makes any road index valid, and -1 never equals a variant.
        while (prevRoad.Count <= numRoad)
        {
            prevRoad.Add(-1);
        }
        // Example: with 2 variants and a previous pick of 0, the loop settles on 1, so tanks
        // alternate between the two.
        while (prevRoad[numRoad] == subNumRoad && level_factory.road.road[numRoad].Count > 1)
        {
            subNumRoad = Random.Range(0, level_factory.road.road[numRoad].Count);
        }
        prevRoad[numRoad] = subNumRoad;
        road = level_factory.road.road[numRoad][subNumRoad];
        cashTransform.position = road[0];
        // Needs at least two road points for the starting heading.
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
