using UnityEngine;

// объекта для контроля аниматора эффекта разрушения башни
public class TowerEffectController : MonoBehaviour {

    // аниматор эффекта разрушения башни
    public Animator effect;
    // элемент управления поклонников
    public GameObject other;

    // при активации данного объекта объект с элементом управления поклонников выключается
    void OnEnable()
    {
        // other may be left unassigned, and then enabling this effect hides nothing.
        if (other != null)
        {
            other.SetActive(false);
        }
    }

    // метод, вызываемый в анимации, когда дым и огонь не видно
    public void DisableOn()
    {
        // This is called from an animation event, so it runs only if the clip has that event.
        gameObject.SetActive(false);
    }

    // метод, вызываемый в анимации, когда дым и огонь не видно, выключает уже родителя объекта
    public void DisableParent()
    {
        // This assumes a parent exists; a root object would throw here.
        transform.parent.gameObject.SetActive(false);
    }
}
