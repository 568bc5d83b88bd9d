using UnityEngine;

/// <summary>
/// One barrel of a gun tower. The tower makes the rocket at the barrel's place; Fire is the
/// barrel's own part of the shot.
/// </summary>
public class Tower_0_0_gun_controller : MonoBehaviour
{
    public void Fire()
    {
    }
}
