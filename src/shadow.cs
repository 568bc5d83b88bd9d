using UnityEngine;

// Обертка для создания самой простой тени объекта, но с указанием нужного слоя объекта
public class shadow : MonoBehaviour
{
    // кэшированый трансформ объекта
    Transform cashTransform;

    // трансформ тени
    Transform shadowTransform;

    // параметры сдвига объекта тени от объекта
    public Vector2 shadowDist;

    // параметры сдвига объекта тени от объекта, конвертированные в 3D вектор
    Vector3 shadowDistToWorld;

    // параметры сдвига объекта тени по оси z
    Vector3 zShadowDist = new Vector3(0,0,0.01f);

    // изначально установленный цвет спрайта тени
    Color startColor = new Color(0,0,0,0.5f);

    // был ли проинитен объект
    bool isInit = false;
	// Use this for initialization
	void Start () {
		// Start skips setup when Init already ran, and marks it done, so the shadow is created once.
		if(!isInit)
        {
            cashTransform = transform;
            shadowDistToWorld = shadowDist;
            shadowDistToWorld += zShadowDist;
            createShadow();
            isInit = true;
        }
	}

    // метод, включающий первоначальные настройки, вызывается при показе летательного аппарата
    public void Init()
    {
        // Guarded by isInit so showing the aircraft again does not add another "shadow" child each
        // time.
        if (!isInit)
        {
            cashTransform = transform;
            // The Vector2 offset widens to a Vector3 with z = 0, and the fixed 0.01 z is then
            // added so the shadow sits just behind the sprite.
            shadowDistToWorld = shadowDist;
            shadowDistToWorld += zShadowDist;
            createShadow();

            isInit = true;
        }
    }

    // метод для создания тени объекта
    void createShadow()
    {
        // получение компоненты объекта тени
        Sprite shadowSprite = GetComponent<SpriteRenderer>().sprite;

        // создание объекта тени
        GameObject shadowGameObject = new GameObject();

        // кэширование трансформа тени
        shadowTransform = shadowGameObject.transform;

        // установка объекту тени родителем данный объект
        shadowTransform.parent = cashTransform;

        // установка позиции объекта тени
        shadowTransform.position = cashTransform.position + shadowDistToWorld;

        // установка поворота объекта тени
        shadowTransform.rotation = cashTransform.rotation;

        // установка тегу имени объекта тени
        shadowGameObject.name = "shadow";

        // добавление на объект тени компоненты спрайта
        shadowGameObject.AddComponent<SpriteRenderer>();

        // кэширование компоненты спрайта объекта тени
        SpriteRenderer shadowSr = shadowGameObject.GetComponent<SpriteRenderer>();

        // установка устанавливаемого на тень спрайта
        shadowSr.sprite = shadowSprite;

        // устанавливаем зеркалирование тени по горизонтали аналогично его установки данному объекту
        shadowSr.flipX = GetComponent<SpriteRenderer>().flipX;

        // устанавливаем зеркалирование тени по вертикали аналогично его установки данному объекту
        shadowSr.flipY = GetComponent<SpriteRenderer>().flipY;

        // устанавливаем цвет спрайта тени
        shadowSr.color = startColor;
    }

    // метод, обновляющий позицию и поворота тени, в зависимости от положения данного объекта
    void shadowUpdate()
    {
        // установка позиции объекта тени
        shadowTransform.position = cashTransform.position + shadowDistToWorld;
        // установка поворота объекта тени
        shadowTransform.rotation = cashTransform.rotation;
    }

    // Update is called once per frame
    void Update () {
        // The shadow is a child of this object, yet position and rotation are rewritten every
        // frame. This keeps the world offset fixed while the parent rotates; otherwise the offset
        // would turn with the aircraft.
        if (GameParametrs.ISPLAY){
            shadowUpdate();
        }
	}
}
