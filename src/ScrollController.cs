/*
 * Moves this UI rect so that the focused element's anchored position lands on its origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollController : MonoBehaviour
{
    public Transform focusTransform;

    public void SetFocus(Transform focusTransform)
    {
        // Negates the child's offset. A child at (300, -120) puts this content at (-300, 120).
        transform.GetComponent<RectTransform>().anchoredPosition = -focusTransform.GetComponent<RectTransform>().anchoredPosition;
    }
}
