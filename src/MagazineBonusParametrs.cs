/*
 * Holds a shop bonus's increase, price and steps as public fields.
 */
using UnityEngine;

public class MagazineBonusParametrs : MonoBehaviour
{

    public int increase;
    public int price;
    public int steps;

    public MagazineBonusParametrs(int increase, int price, int steps)
    {
        this.increase = increase;
        this.price = price;
        this.steps = steps;
    }

}
