/*
 * A value type holding one weapon's stats. Each set overload fills a different subset of fields
 * and leaves the rest as they were. Because it is a struct, calling set on a copy, such as a value
 * read out of a list, does not change the stored original.
 */
using UnityEngine;

public struct gun_parametrs 
{
    public int type, level, price, num;
    public float radius, damage, vFire, vBullet, v, attackTime, expirience;

    /// <summary>
    /// This overload fills type, level, radius, damage, fire and bullet speeds, price and
    /// experience. It leaves num, v and attackTime untouched.
    /// </summary>
    public void set(int type, int level, float radius, float damage, float vFire, float vBullet, int price, float expirience)
    {
        this.type = type;
        this.level = level;
        this.radius = radius;
        this.damage = damage;
        this.vFire = vFire;
        this.vBullet = vBullet;
        this.price = price;
       this.expirience = expirience;
        
    }

    /// <summary>
    /// This overload fills only type, radius, damage and price.
    /// </summary>
    public void set(int type, float radius, float damage, int price)
    {
        this.type = type;
        
        this.radius = radius;
        this.damage = damage;
        this.price = price;
    }

    /// <summary>
    /// This overload fills type, v, radius, damage, attackTime and price, but not num or level.
    /// </summary>
    public void set(int type,  float v, float radius, float damage, float attackTime,int price)
    {
        this.type = type;
        
        this.v = v;
        this.radius = radius;
        this.damage = damage;
        this.attackTime = attackTime;
        this.price = price;
    }

     /// <summary>
     /// This is the only overload that sets num. Otherwise it matches the six-field overload above.
     /// </summary>
     public void setWN(int type, int num, float v, float radius, float damage, float attackTime, int price)
    {
        this.type = type;
        this.num = num;
        this.v = v;
        this.radius = radius;
        this.damage = damage;
        this.attackTime = attackTime;
        this.price = price;
    }
}
