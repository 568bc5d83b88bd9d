using UnityEngine;

// класс для срабатывания внутренних таймеров объекта
public class time_life : MonoBehaviour
{
    // таймер объекта
    public float timeLife;

    // изначальное значение timeLife
    float timeLife0;

    // вызывается при первом инициализации объекта
	void Start ()
    {
        // Start and init both store the inspector value, so refresh and expiry can restore the
        // full timer after the object has been reused.
        timeLife0 = timeLife;
	}

    // вызывается для проинициализации объекта
    public void init()
    {
        timeLife0 = timeLife;
    }

    // вызывается при выключении/включении объекта для установки изначального значения таймера объекта
    public void refresh()
    {
        timeLife = timeLife0;
    }

    // Update is called once per frame
    void Update ()
    {
        if (GameParametrs.ISPLAY)
        {
            // The countdown only runs while GameParametrs.ISPLAY is true, so a paused game freezes
            // the lifetime.
            timeLife -= Time.deltaTime;
            if(timeLife<0)
            {
                // The object is deactivated rather than destroyed so a pool can reuse it. The
                // timer is reset here, so the next activation gets the full time again.
                gameObject.SetActive(false);
                timeLife = timeLife0;
            }
        }
	}
}
