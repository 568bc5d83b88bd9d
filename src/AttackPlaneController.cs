using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;

// класс для контроля атакующих самолетов
public class AttackPlaneController : MonoBehaviour
{
    // ID самолета
    protected int type;

    // скорость самолета
    protected float v;

    // радиус поражения самолета
    protected float r;

    // урон от одной бомбы самолета
    protected float damage;

    // время атаки самолета
    protected float timeAttack;

    // кэшированный трансформ самолета
    protected Transform cashTransform;

    // точка сброса бомб самолета
    protected Vector3 target;

    // погрешность сброса одной бомбы
    public float pogreshnost;

    // предыдущая дистанция от точки сброса следующей бомбы
    float distPrev;

    // хвост самолета
    public List<Transform> trail;

    // ID хвоста 
    public int idTrail;

    // необходимо ли продолжать сбрасывать бомбы
    bool isFinishAttack;

    // можно ли уже сбрасывать бомбы
    bool isCanAttack;

    // компонент управления таймером
    public time_life timer;

    // количество бомб для одного самолета
    public int numBomb;

    // количество бомб, уже сброшенных самолетом
    int currentBomb;

    // таймер для расчета необходимости сбрасывания бомбы
    float time;

    // скорость бомбы самолета в первоначальный момент времени
    float vBomb;

    // ID следующей бомбы для сброса
    int idBomb;

    // дельта времени расчета необходимости сбрасывания бомбы
    readonly float deltaTime = 0.1f;

    // метод инициализации самолета
    public virtual void Init(int type)
    {
        // кэшируем трансформ самолета
        cashTransform = transform;

        // устанавливаем ID типа самолета
        this.type = type;

        // делаем родителем данного объекта соответствующий тип объекта в префаб файле объекта level_factory
        transform.parent = level_factory.attackPlanes.GetChild(type);

        // количество ассетов объектов
        for (int i = 1; i < level_factory.bangs.childCount; i++)
        {
            // This reserves bang effects for each bang type except index 0, once per plane
            // created.
            level_loader.needBangs[i]++;
        }

        // инициализируем заивиляющие следы
        for (int i = 0; i < trail.Count; i++)
        {
            trail[i].GetComponent<TrailCreator>().Init(idTrail);
        }

        // выбираем ID корректного типа бомбы для сброса
        idBomb = 0;

        // idBomb ends at the first missing PlaneSubBonus level. This differs from the +1 lookahead
        // used in AimAttackPlanes.
        while (PrefManager.HasPref(PrefManager.PlaneSubBonus, 0, idBomb))
        {
            idBomb++;
        }

        // создаем все бомбы самолета
        for (int i = 0; i < numBomb; i++)
        {
            level_factory.createNewBomb(idBomb);
        }

        // выключаем объект
        gameObject.SetActive(false);
    }

    // метод включения самолета
    public virtual void Refresh(Vector2 targetPosition, Vector2 position, float ang, float v, float r, float damage, float timeAttack)
    {
        // устанавливаем базовые параметры
        isFinishAttack = false;
        isCanAttack = false;
        currentBomb = 0;
        // time starts at deltaTime, so the first bomb drops on the first frame after the target
        // point is passed.
        time = deltaTime;
        target = new Vector3(targetPosition.x, targetPosition.y, cashTransform.position.z);
        // Speed is scaled by 100 here, matching the 100 factor used when computing the launch
        // distance.
        this.v = 100 * v;
        this.r = r;
        this.damage = damage;
        this.timeAttack = timeAttack;
        // Bombs start at a quarter of the plane's speed.
        vBomb = this.v / 4;

        // ставим положение самолета
        cashTransform.position = new Vector3(position.x, position.y, cashTransform.position.z);

        // устанавливаем поворот самолета
        cashTransform.rotation = Quaternion.Euler(0,0,ang);

        // устанавливаем время жизни самолета
        timer.timeLife = timeAttack * 2;

        // вычисляем начальную позицию самолета относительно цели сброса с учетом ориентации самолета
        TranslateTargetRelateSpeed();

        // включаем заивиляющие следы
        for (int i = 0; i < trail.Count; i++)
        {
            // The trails receive the unscaled v parameter, not the 100 × v stored in this.v.
            trail[i].GetComponent<TrailCreator>().Refresh(v);
        }

        cashTransform.gameObject.SetActive(true);
    }

    // вычисляем начальную позицию самолета относительно цели сброса с учетом ориентации самолета
    void TranslateTargetRelateSpeed()
    {
        // The drop point is moved back along the flight path, opposite the heading. This offsets
        // for the bombs' forward travel and the spread of the drop sequence.
        Quaternion rotation = Quaternion.Euler(0, 0, cashTransform.eulerAngles.z + 180);
        // The offset is vBomb plus half the distance flown while dropping all bombs 0.1 s apart.
        // For example, with v = 400 and 5 bombs: 100 + 0.1 × 4 × 400 / 2 = 180.
        Vector3 bombVector = new Vector3(vBomb + deltaTime * (numBomb - 1) * v / 2, 0);
        Vector3 bombPosition = rotation * bombVector;

        target += bombPosition;
        target += new Vector3(Random.Range(-1f, 1f) * pogreshnost,
                              Random.Range(-1f, 1f) * pogreshnost);

        // The initial value is doubled so the first comparison in isCanAttackTarget cannot trigger
        // immediately.
        distPrev = (cashTransform.position - target).sqrMagnitude * 2;
    }

    // если самолет пролетел над целью сброса, то можно сбрасывать бомбы
    protected virtual bool isCanAttackTarget()
    {
        if (isCanAttack)
        {
            return true;
        }

        float currentDist = (cashTransform.position - target).sqrMagnitude;

        // The distance starts growing once the plane has passed its closest approach to the
        // target, and the attack latches on from then.
        if (distPrev < currentDist)
        {
            isCanAttack = true;

            return true;
        }

        distPrev = currentDist;

        return false;
    }

    // если пришло время, то сбрасываем бомбу
    void FallBombs()
    {
        time += Time.deltaTime;

        // At most one bomb drops per frame. The remainder is carried over, so on slow frames the
        // drops fall behind instead of catching up.
        if (time >= deltaTime)
        {
            AttackTarget();

            time -= deltaTime;
        }
    }

    // делаем сброс бомбы
    protected virtual void AttackTarget()
    {
        currentBomb++;
        // Reaching numBomb stops further drops. If numBomb is 0, currentBomb skips past it and
        // bombs keep dropping.
        if (currentBomb == numBomb)
        {
            isFinishAttack = true;
        }

        // Each bomb's heading varies by up to ±25° from the plane's heading.
        level_factory.createBomb(idBomb, cashTransform.position,
                                 cashTransform.eulerAngles.z + Random.Range(-1f, 1f) * 25,
                                 vBomb, r, damage);
    }

	// Update is called once per frame
	void Update () {
        // While paused, both bombing and movement stop.
        if (GameParametrs.ISPLAY)
        {
            // проверяем для сброса каждой бомбы
            if (!isFinishAttack)
            {
                // если необходимо сбрасывать бомбы
                if (isCanAttackTarget())
                {
                    // проверяем необходимо ли сбросить бомбу
                    FallBombs();
                }
            }

            // передвигаемся с учетом дельты времени
            cashTransform.Translate(v * Time.deltaTime, 0, 0);
        }
	}
}
