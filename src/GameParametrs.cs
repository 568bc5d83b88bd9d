using UnityEngine;

public class GameParametrs : MonoBehaviour {

    public static int DIFFICULT;//Сложность уровня
    //звуки
    public static bool ISSOUND = true;
    public static bool ISEFFECT = true;
    /// <summary>
    /// While false, enemies stop moving and tower reloads stop advancing.
    /// </summary>
    public static bool ISPLAY = true;
}
