/*
 * Runs a sea enemy on top of enemies_controller. The static currentShips list tracks active ships
 * through OnEnable and OnDisable and must be created by ClearCurrentShips first. refresh picks a
 * random variant of ship road numRoad, different from the last ship's variant on that road when
 * there is a choice. It then places the ship at the first point, facing the second. Ships use a 1
 * degree snap tolerance, so they turn gradually more often than other enemies.
 */
using UnityEngine;
using System.Collections.Generic;

public class ship_controller : enemies_controller
{
    public static float shipRotateSpeed = 0.2f;

    public static List<int> prevRoad;
    private int subNumRoad;//Направление
    private float ang;//угол плоскости

    public static List<Transform> currentShips;//Список всех активных
    void OnEnable()
    {
        currentShips.Add(cashTransform);
    }
    void OnDisable()
    {
        currentShips.Remove(cashTransform);
    }
    public static void ClearCurrentShips()
    {
        currentShips = new List<Transform>();
    }

    public override void init(int type)
    {
        base.init(type);
        // Ships are grouped under the child of level_factory.ships that matches their type.
        cashTransform.parent = level_factory.ships.GetChild(type);
        rotationSpeed = shipRotateSpeed;
        // Only the upper tolerance shrinks; the lower bound stays at -3 from the base class.
        angCorrection = 1f;
    }

    public override void refresh(int numRoad, float lives, float speed,int price)
    {
        base.refresh(numRoad, lives, speed,price);
        subNumRoad = Random.Range(0, level_factory.road.shipRoad[numRoad].Count);
        // Padding with -1 makes any road index valid, and -1 never equals a variant.
        while (prevRoad.Count <= numRoad)
        {
            prevRoad.Add(-1);
        }
        // With a single variant the repeat is allowed, which avoids an endless loop.
        while (prevRoad[numRoad] == subNumRoad && level_factory.road.shipRoad[numRoad].Count > 1)
        {
            subNumRoad = Random.Range(0, level_factory.road.shipRoad[numRoad].Count);
        }
        prevRoad[numRoad] = subNumRoad;
        road = level_factory.road.shipRoad[numRoad][subNumRoad];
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
