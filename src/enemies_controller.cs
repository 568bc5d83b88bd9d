/*
 * Holds the shared movement and state for pooled enemies. init runs once per created object: it
 * caches components, spawns the enemy's own life line, and sets up trails and shadow. refresh runs
 * each time the enemy is taken from the pool and resets speed, price, lives, the path index and
 * slow. Subclasses assign road and call move each frame. move steers toward road[k], advances k
 * when close enough, and after the last point deactivates the enemy and takes one life. slow and
 * returnAgility raise and decay slowCoef, which lowers speed and tints the sprite. enemies_line is
 * a plain record of one spawn entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class enemies_controller : MonoBehaviour {

    //Переменные
    //***********************

    protected float v;//текущая скорость
    protected float v0;//базовая скорость
    /// <summary>
    /// Index of the point being steered toward. It starts at 1 because subclasses place the enemy
    /// on road[0].
    /// </summary>
    protected int k = 1;//текущий сегмент пути
    protected Transform cashTransform;
    protected List<Vector3> road = new List<Vector3>();//путь
    /// <summary>
    /// Kept within 0..1 by slow and decays back to 0 in returnAgility.
    /// </summary>
    protected float slowCoef;//Коэф. замедления
    /// <summary>
    /// Divides slowCoef, so a full slow of 1 removes a third of the base speed.
    /// </summary>
    private float maxSlow = 3f;//Максимальное замедление
    /// <summary>
    /// While slowed, the tint is refreshed this many times per second.
    /// </summary>
    private float numChangeColorToSec = 5f;//Кол-во смен цвета

    protected SpriteRenderer rendererSprite;
    private Color currentCollor = new Color(1f,1f,1f,1f);

    protected int price;//стоимость убийства


    public float distToNextSegment;//дистанция, когда следующая мочка находится дальше предыдущей - +1 к сегменту
    protected float distToNextSegmentSq;//Квадрат этой дистанции

    //Полоска жизни 
    public Transform lifeLine;
    public life_line lifeLine_controller;

    public List<Transform> trail;

    /// <summary>
    /// Angle tolerance in degrees. Inside it, move snaps straight to the target angle instead of
    /// turning gradually.
    /// </summary>
    protected float angCorrection = 3f;
    protected float antiAngCorrection = -3f;
    protected float rotationSpeed;
    private float radDeg = 57.29578f;

    public int idTrail;

    public shadow shadowController;
    public virtual void init(int type) {//вызов при котором объект создается сначала на сцене(оживает в мире)
        cashTransform = transform;
        rendererSprite = GetComponent<SpriteRenderer>();
        v = 0f;
        v0 = 0f;
        // Replaces the prefab reference with a new instance parented to this enemy, so init must
        // run only once per object.
        lifeLine = Instantiate(lifeLine);
        lifeLine.SetParent(cashTransform);
        lifeLine_controller = lifeLine.GetComponent<life_line>();
        lifeLine_controller.init();
        slowCoef = 0f;
        rendererSprite.color = Color.white;
        distToNextSegmentSq = distToNextSegment * distToNextSegment;
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Init(idTrail);
        }
        if (shadowController != null)
        {
            shadowController.Init();
        }
    }
    TrailCreator lifeEmmiter;
    public virtual void refresh(int numRoad, float lives,float speed,int price) { //вызов при котором объект достается с пула
        // v0 keeps the base speed and v the current one. Example: speed 1.5 gives v0 = 150.
        v0 = speed * 100f;
        v = v0;
        this.price = price;
        lifeLine_controller.refresh(lives);
        gameObject.SetActive(true);
        // The path restarts, but road itself is assigned by the subclass after this base call
        // returns.
        k = 1;
        slowCoef = 0;
        rendererSprite.color = Color.white;
        // Fetched on the first refresh and reused afterwards.
        if (lifeEmmiter==null)
        {
            lifeEmmiter = lifeLine_controller.lifeEmmiter;
        }
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Refresh(v);
        }
        // Lower bound for the box test in move.
        antiDistToNextSegment = -distToNextSegment;
    }

    private float timeToChangeColor;
    private float currentCollorValue;

    public virtual void returnAgility(float coef) {//легкий возврат скорости
        // Not slowed, so speed and tint are already at rest.
        if (slowCoef==0) {
            return;
        }
        // Speed uses the slow value before this frame's decay. Example: v0 150 and slowCoef 0.6
        // give v = 150 - 150*0.6/3 = 120. Called from move with coef 0.6, the decay is 0.504 per
        // second.
        v = v0 - v0 * slowCoef / maxSlow;
        slowCoef -= coef * 0.84f * Time.deltaTime;
        // Fully recovered: base speed and white tint are restored.
        if (slowCoef<0) {
            slowCoef = 0f;
            v = v0;
            rendererSprite.color = Color.white;
        }
        else
        {
            timeToChangeColor -= Time.deltaTime;
            if (timeToChangeColor<0)
            {
                timeToChangeColor = 1f / numChangeColorToSec;
                // Red and green drop while blue stays at 1, so slowed enemies look bluish.
                // Example: slowCoef 0.6 gives r = g = 0.8.
                currentCollorValue = 1f - slowCoef / maxSlow;
                currentCollor.r = currentCollorValue;
                currentCollor.g = currentCollorValue;
                rendererSprite.color = currentCollor;
                
            }
        }
    }

    public virtual void slow(float coef) {//Добавление замедления к мобу
        // Already at the cap, so nothing is added.
        if (slowCoef==1f)
        {
            return;
        }
        // Slows stack additively up to 1. Speed itself only changes on the next returnAgility call
        // from move.
        slowCoef += coef;
        if (slowCoef > 1f) {
            slowCoef = 1f;
        }
    }

    private float angMove;
    private float deltaX;
    private float deltaY;
    private float antiDistToNextSegment;
    private float deltaAngle;

    protected virtual void move() //перемещение объекта по пути
    {
        deltaX = road[k].x - cashTransform.position.x;//Вычисление расстояния между путями
        deltaY = road[k].y - cashTransform.position.y;
     

        // The switch happens when the enemy is inside a square of half-size distToNextSegment
        // around the target point.
        if (deltaY > antiDistToNextSegment && deltaY < distToNextSegment && deltaX < distToNextSegment && deltaX > antiDistToNextSegment)
        {
            k++; //переключение на следующий сегмент
            // Passing the last point removes the enemy and costs one life. At zero lives or fewer,
            // the lose menu is activated.
            if (k == road.Count) {
                deActivate();
                interface_controller.life--;
                interface_controller.setLife();
                if (interface_controller.life <= 0) {
                    GameObject.Find("Interface Camera/Canvas").transform.Find("Lose_menu").gameObject.SetActive(true);
                }
                // No movement happens on the frame the path ends.
                return;
            }
        }
        angMove = Mathf.Atan2(deltaY, deltaX)*radDeg;//Угол в сторону следующей мочки (градусы)
        deltaAngle = cashTransform.eulerAngles.z - angMove;

        if (deltaAngle>angCorrection || deltaAngle < antiAngCorrection)
        {
            // Turning speed scales with v, so faster enemies turn faster.
            cashTransform.rotation = Quaternion.RotateTowards(cashTransform.rotation, Quaternion.Euler(0, 0, angMove), rotationSpeed*v * Time.deltaTime);
        }
        else
        {
            cashTransform.rotation = Quaternion.Euler(0, 0, angMove);
        }

        // Moves along local x, the facing direction, then lets the slow decay.
        cashTransform.Translate(v * Time.deltaTime, 0, 0);
        returnAgility(0.6f);

        
    }
    public void deActivate()
    {
        // Keeps the wave's enemy count in step with the enemies still active.
        road_controller.currentWaveEnemiesCount--;
        gameObject.SetActive(false);
    }

    public int getPrice() {
        return price;
    }
    public float getSpeed() {
        return v0;
    }
    /// <summary>
    /// Trails and the life emitter switch off while off-screen and back on when the enemy becomes
    /// visible.
    /// </summary>
    void OnBecameInvisible()
    {
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().DeActivateToVisible();
        }

        if (lifeEmmiter!=null)
        {
            lifeEmmiter.DeActivateToVisible();
        }
    }
    void OnBecameVisible()
    {
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().ActivateToVisible();
        }
        if (lifeEmmiter != null)
        {
            lifeEmmiter.ActivateToVisible();
        }
    }
}
/// <summary>
/// Plain value record of one spawn entry. set assigns every field, but its parameter order differs
/// from the field order, with road coming before lives.
/// </summary>
public struct enemies_line {
    public int type;
    public int subType;
    public float lives;
    public float speed;
    public int road;
    public float timeStart;
    public float timeDelta;
    public int num;
    public int price;
    public bool waitPrevious;
    public bool last;
    public void set(int type, int subType,int road, float lives, float speed,int price, float timeStart, float timeDelta, int num, bool waitPrevious,bool last) {
        this.type = type;
        this.subType = subType;
        this.road = road;
        this.lives = lives;
        this.speed = speed;
        this.price = price;
        this.timeStart = timeStart;
        this.timeDelta = timeDelta;
        this.num = num;
        this.waitPrevious = waitPrevious;
        this.last = last;
    }
}
