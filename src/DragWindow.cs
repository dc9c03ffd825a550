/*
 * Moves dragRectTransform by each drag event's pointer delta, so the assigned UI panel follows the
 * pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class DragWindow : MonoBehaviour, IDragHandler
{
    [SerializeField] public RectTransform dragRectTransform;

    public void OnDrag(PointerEventData eventData)
    {
        dragRectTransform.anchoredPosition += eventData.delta;
    }
}
