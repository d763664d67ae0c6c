/*
 * Lets any GameObject report clicks: Get reuses or adds the single listener component, and each
 * pointer click passes that object to onClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomEventListener : MonoBehaviour, IPointerClickHandler
{
    public Action<GameObject> onClick;

    public static CustomEventListener Get(GameObject go)
    {
        CustomEventListener listener = go.GetComponent<CustomEventListener>();
        // Because an existing component is reused, repeated Get calls share one onClick.
        if (listener == null)
        {
            listener = go.AddComponent<CustomEventListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
