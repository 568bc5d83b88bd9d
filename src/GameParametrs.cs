/*
 * Static settings shared by every script: difficulty, music and effect toggles, the ISPLAY flag
 * that gates enemy movement and reload timers, and the road kinds.
 */
using UnityEngine;

public class GameParametrs : MonoBehaviour {

    public static int DIFFICULT;//Сложность уровня
    //звуки
    public static bool ISSOUND = true;
    public static bool ISEFFECT = true;
    public static bool ISPLAY = true;

    public enum ROAD_TYPE { LAND = 0, AIR = 1, SHIP = 2 }
}
