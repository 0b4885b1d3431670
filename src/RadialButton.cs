using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One option of a RadialMenu. While the pointer is over it, it is the menu's selection.
/// </summary>
public class RadialButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image circle;
    public Image icon;
    public string title;
    public RadialMenu myMenu;

    [SerializeField] private float animationTime = 0.1f;

    #region Pointer

    public void OnPointerEnter(PointerEventData _eventData)
    {
        myMenu.selected = this;
    }

    public void OnPointerExit(PointerEventData _eventData)
    {
        myMenu.selected = null;
    }

    #endregion

    #region Animation

    public void Animate()
    {
        StartCoroutine(AnimateButtonIn());
    }

    // Grows the button from nothing to its full size over animationTime seconds.
    IEnumerator AnimateButtonIn()
    {
        float timer = 0f;

        while (timer < animationTime)
        {
            transform.localScale = Vector3.one * (timer / animationTime);
            timer += Time.deltaTime;
            yield return null;
        }

        transform.localScale = Vector3.one;
    }

    #endregion
}
