using UnityEngine;

// класс для контроля хвостов боеприпасов, включает таймер до автоматического выключения, устанавливает случайность вращения и отражения, скорости поворота и размера
public class trail_life : MonoBehaviour
{
    // кэшированный трансформ хвоста
    private Transform cashTransform;

    // кэшированный компонент спрайта хвоста
    private SpriteRenderer spriteRenderer;

    // кэшированный объект хвоста
    private GameObject cashGameObject;

    // таймер автоматического выключения. -1 - неограниченое время действия хвоста
    public float timeLife;

    // оригинальное значение таймера автоматического выключения. -1 - неограниченое время действия хвоста
    float timeLife0;

    // необходимо ли делать случайной ориентацию спрайта
    public bool isRandomRotation;

    // делать ли ориентацию хвоста изменяющимся со временем
    public bool isHasSpeedRotation;

    // делать ли размер хвоста изменяющимся со временем
    public bool isHasSpeedScale;

    // установленная скорость поворота хвоста
    float speedRotation;

    // установленная скорость изменении размеров хвоста ВО ВСЕХ ОСЯХ ИДЕНТИЧНА, не забываем об этом
    float speedScale;

    // установленный для хвоста цвет
    Color32 colorBase;

    // установленный для хвоста размер
    Vector3 scaleBase;

    // установленный вектор скорости изменении размеров хвоста ВО ВСЕХ ОСЯХ ИДЕНТИЧЕН, не забываем об этом
    Vector3 speedScaleVector;

    // установленный вектор скорости  изменении ориентации хвоста
    Vector3 speedRotationVector;

    // необходимо ли случайно отзеркаливать хвост
    public bool isRandomFlip;

    // изначально исчисленный deltaLpfa, по которому будет понижаться alpha цвета хвоста со временем
    float deltaAlpha;

    // изначально исчисленное время, после истечения которого будет делать новые обработки прозрачности хвоста
    float timeToChangeColor;

    // минимальная допустимая скорость изменении размеров хвоста ВО ВСЕХ ОСЯХ ИДЕНТИЧНА, не забываем об этом
    public float minSpeedScale = 0.4f;

    // максимальная допустимая скорость изменении размеров хвоста ВО ВСЕХ ОСЯХ ИДЕНТИЧНА, не забываем об этом
    public float maxSpeedScale = 0.6f;

    // количество обработок цвета в секунду, то есть стандартное условие контроля цвета хвоста выполнится numChangeColorToSec раз за секунду
    float numChangeColorToSec = 20;

    // посчитанный вектор скорости изменении размеров хвоста ВО ВСЕХ ОСЯХ ИДЕНТИЧЕН, не забываем об этом
    Vector3 tempSpeedScaleVectorCount = Vector3.zero;

    // посчитанный вектор скорости  изменении ориентации хвоста
    Vector3 tempSpeedRotateVectorCount = Vector3.zero;

    // посчитанное на данный момент значение deltaLpfa, по которому будет понижаться alpha цвета хвоста со временем
    float tempDeltaAlphaCount;

    // посчитанное на данный момент значение прошедшего времени со времени прошлой обработки прозрачности хвоста
    float tempTimeToChangeColorCount;

    // посчитанное оставшееся время жизни хвоста
    float tempTimeLifeCount;

    // хранимый на данный момент цвет спрайта хвоста
    Color tempColor = new Color();

    // количество Update, после которых будут обрабатыватся основные условия контроля цвета хвоста
    int countNumMove;

    // количество Update, после которых будут обрабатыватся основные условия контроля цвета хвоста, установлено для того, чтобы параметры скорости изменения ориентации и размеров были более мягкими
    int countNumMove0 = 2;

    // метод, вызывающийся при создании объекта хвоста, устанавливаются основные ссылки и устанавливаются основные параметры
    public void init(int type)
    {
        // кешируем компонент спрайта
        spriteRenderer = GetComponent<SpriteRenderer>();

        // кэшируем трансформ хвоста
        cashTransform = transform;

        // делаем родительским объектом хвоста соответствующий хвостовой слой
        cashTransform.parent = level_factory.trails.GetChild(type);

        // устанавливаем изначальное значение размера хвоста
        scaleBase = cashTransform.localScale;

        // кэшируем объект хвоста
        cashGameObject = gameObject;

        // выключаем объекта хвоста
        cashGameObject.SetActive(false);

        // устанавливаем время жизни хвоста
        timeLife0 = timeLife;

        // устанавливаем изначальное значение цвета хвоста
        colorBase = GetComponent<SpriteRenderer>().color;
    }

    // метод, вызывающийся при включении объекта хвоста, ставит позицию хвоста, устанавливает нужную ориентацию, зеркалирование и размер хвоста
    public void refresh(Vector3 pos, float ang)
    {
        // включаем объект
        cashGameObject.SetActive(true);

        // устанавливаем положение объекта
        cashTransform.position = pos;

        // устанавливаем изначальный размер
        cashTransform.localScale = scaleBase;

        // проверяем стараемся ли выставить случайное вращение во всех направлениях
        if (isRandomRotation)
        {
            // устанавливаем случайный поворот от 0 до 360 градусов
            ang = Random.Range(0, 360);

            // делаем ли ориентацию хвоста изменяющимся со временем
            if (isHasSpeedRotation)
            {
                // устанавливаем случайную скорость вращения
                speedRotation = Random.Range(-60f, 60f);

                // устанавливаем вектор случайной скорости вращения
                speedRotationVector = new Vector3(0, 0, speedRotation);
            }
        }

        // делаем ли размер хвоста изменяющимся со временем
        if (isHasSpeedScale)
        {
            // устанавливаем случайную скорость изменения размера
            speedScale = Random.Range(minSpeedScale, maxSpeedScale);

            // устанавливаем вектор случайной скорости изменения размера
            speedScaleVector = new Vector3(speedScale, speedScale);
        }

        // ищнем ли случайное зеркалирование
        if (isRandomFlip)
        {
            // изначальное значение зеркалирования
            bool flipParam = false;

            // вытягиваем 1/2 вероятность зеркалирования
            if (Random.Range(0,2)==1)
            {
                // Random.Range(0,2) with ints returns 0 or 1, so flipY is set with 50% chance.
                flipParam = true;
            }

            // устанавливаем зеркалирование
            spriteRenderer.flipY = flipParam;
        }

        // устанавливаем поворот объекта
        cashTransform.rotation = Quaternion.Euler(0, 0, ang);

        // устанавливаем цвет объекта
        spriteRenderer.color = colorBase;

        // устанавливаем время жизни объекта
        timeLife = timeLife0;
    }

    // метод с переопределенными параметрами включения хвоста, устанавливает позицию хвоста, цвет и время жизни
    public void refresh(Vector3 pos, Color color, float timeLife)
    {
        // включаем хвоста
        cashGameObject.SetActive(true);

        // устанавливаем положение объекта
        cashTransform.position = pos;

        // устанавливаем изначальный размер
        cashTransform.localScale = scaleBase;

        // проверяем стараемся ли выставить случайное вращение во всех направлениях
        if (isRandomRotation)
        {
            // устанавливаем случайный поворот от 0 до 360 градусов
            cashTransform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));

            // делаем ли ориентацию хвоста изменяющимся со временем
            if (isHasSpeedRotation)
            {
                // устанавливаем случайную скорость вращения
                speedRotation = Random.Range(-60f, 60f);

                // устанавливаем вектор случайной скорости вращения
                speedRotationVector = new Vector3(0, 0, speedRotation);
            }
        }

        // делаем ли размер хвоста изменяющимся со временем
        if (isHasSpeedScale)
        {
            // устанавливаем случайную скорость изменения размера
            speedScale = Random.Range(minSpeedScale, maxSpeedScale);

            // устанавливаем вектор случайной скорости изменения размера
            speedScaleVector = new Vector3(speedScale, speedScale);
        }

        // ищнем ли случайное зеркалирование
        if (isRandomFlip)
        {
            // изначальное значение зеркалирования
            bool flipParam = false;

            // вытягиваем 1/2 вероятность зеркалирования
            if (Random.Range(0, 2) == 1)
            {
                // Same 50% flip as in the other refresh overload.
                flipParam = true;
            }

            // устанавливаем зеркалирование
            spriteRenderer.flipY = flipParam;
        }

        // устанавливаем цвет объекта
        spriteRenderer.color = color;

        // устанавливаем время жизни хвоста
        timeLife0 = timeLife;
        // This overload replaces timeLife0, so later automatic expiry resets to this passed
        // lifetime and not to the inspector value.
        this.timeLife = timeLife;
    }

    // метод, выключающий хвост
    public void Destroy()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update ()
    {
        // проверяем включены ли Update
        if (GameParametrs.ISPLAY && timeLife!=-1)
        {
            // расчитываем прибавку к значению deltaLpfa, по которому будет понижаться alpha цвета хвоста со временем
            tempDeltaAlphaCount += Time.deltaTime / timeLife0;

            // расчитываем прибавку прошедшего времени со времени прошлой обработки прозрачности хвоста
            tempTimeToChangeColorCount += Time.deltaTime;

            // проверяем нужно ли менять размер хвоста с течением времени
            if (isHasSpeedScale)
            {
                // расчитываем прибавку к изменению размера хвоста
                tempSpeedScaleVectorCount += speedScaleVector * Time.deltaTime;
            }

            // проверяем нужно ли менять ориентацию хвоста с течением времени
            if (isHasSpeedRotation)
            {
                // расчитываем прибавку к изменению ориентации хвоста
                tempSpeedRotateVectorCount += speedRotationVector * Time.deltaTime;
            }           

            // расчитываем прибавку к времени жизни хвоста
            tempTimeLifeCount += Time.deltaTime;

            // проверяем нужно ли сделать обработку основных условий контроля цвета хвоста
            if (countNumMove == countNumMove0)
            {
                // делаем прибавку к значению deltaLpfa, по которому будет понижаться alpha цвета хвоста со временем
                deltaAlpha += tempDeltaAlphaCount;

                // делаем уменьшение прошедшего времени со времени прошлой обработки прозрачности хвоста
                timeToChangeColor -= tempTimeToChangeColorCount;

                // проверяем активировалось ли условие прошедшего времени со времени прошлой обработки прозрачности хвоста
                if (timeToChangeColor < 0)
                {
                    // изменяем необходимое для активации секунды условия
                    timeToChangeColor = 1 / numChangeColorToSec;

                    // проверяем необходимо ли изменение прозрачности цвета хвоста
                    if (spriteRenderer.color.a > deltaAlpha)
                    {
                        // КОСТЫЛЬ!!КОСТЫЛЬ!\КОСТЫЛЬ\КОСТЫЛЬ!КОСТЫЛЬ!КОСТЫЛЬ!
                        tempColor.r = 0;
                        // Only alpha is subtracted; r, g and b stay at zero so the tint keeps its
                        // hue while fading.
                        tempColor.g = 0;
                        // tempColor is reused across frames, so each channel is written every time
                        // instead of allocating a new Color.
                        tempColor.b = 0;
                        // deltaAlpha is the sum of deltaTime / timeLife0 since the last fade step.
                        // For example, with timeLife0 = 2 and 0.05 s elapsed, alpha drops by
                        // 0.025, so full alpha fades out over roughly the lifetime. The
                        // subtraction is skipped once alpha would go to zero or below.
                        tempColor.a = deltaAlpha;

                        // меняем цвет хвоста
                        spriteRenderer.color -= tempColor;                        
                    }

                    // обнуляем приличину к значению deltaLpfa, по которому будет понижаться alpha цвета хвоста со временем
                    deltaAlpha = 0;
                }

                // проверяем нужно ли менять размер хвоста с течением времени
                if (isHasSpeedScale)
                {
                    // меняем размер хвоста
                    cashTransform.localScale += tempSpeedScaleVectorCount;
                }

                // ищнем ли вращение во всех направлениях
                if (isHasSpeedRotation)
                {
                    // изменяем угол вращения
                    cashTransform.Rotate(tempSpeedRotateVectorCount);
                }

                // обновляем время жизни хвоста
                timeLife -= tempTimeLifeCount;

                // проверяем не закончилось ли время жизни хвоста
                if (timeLife < 0)
                {
                    // выключаем объект хвоста
                    gameObject.SetActive(false);
                    // The lifetime is reduced only on every third Update (countNumMove0 = 2,
                    // counter 0..2), using time accumulated across those frames. Expiry can
                    // therefore lag by up to two frames. A timeLife of -1 skips this block
                    // entirely, so the trail never expires or fades.
                    timeLife = timeLife0;
                }

                // обнуляем deltaLpfa, по которому будет понижаться alpha цвета хвоста со временем
                tempDeltaAlphaCount = 0;

                // обнуляем прошедшее время со времени прошлой обработки прозрачности хвоста
                tempTimeToChangeColorCount = 0;

                // обнуляем вектор изменения размера хвоста
                tempSpeedScaleVectorCount = Vector3.zero;

                // обнуляем вектор ориентации хвоста
                tempSpeedRotateVectorCount = Vector3.zero;

                // обнуляем время жизни хвоста
                tempTimeLifeCount = 0;
            }

            // изменяем количество Update, прошедшее с последней обработки основных условий контроля цвета хвоста
            countNumMove++;

            // проверяем больше ли количество Update, прошедшее с последней обработки основных условий контроля цвета хвоста, нежели необходимое для обработки основных условий контроля цвета хвоста
            if (countNumMove > countNumMove0)
            {
                // обнуляем данное количество Update
                countNumMove = 0;
            }
        }
    }
}
