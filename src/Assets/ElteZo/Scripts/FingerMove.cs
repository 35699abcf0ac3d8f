/*
 * Stores, on each pointer press over this object, the world-space point where the event system's
 * raycast hit it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FingerMove : MonoBehaviour, IPointerDownHandler {

    Vector3 prevPointWorldSpace;
    Vector3 thisPointWorldSpace;
    Vector3 realWorldTravel;
    int drawFinger = 0;
    bool drawFingerAlreadyDown;
      
    public void OnPointerDown(PointerEventData data)
    {
        thisPointWorldSpace = data.pointerCurrentRaycast.worldPosition;
    }
}
