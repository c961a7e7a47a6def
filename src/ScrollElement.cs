/*
 * Receives drag events on this object and does nothing with them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollElement : MonoBehaviour, IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
    }


}
