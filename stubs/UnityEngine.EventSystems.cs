// Stand-in for Unity's event system types (UnityEngine.EventSystems). There is no event system here: nothing raycasts
// the UI or sends pointer events by itself; the types exist so that a script can implement IPointerDownHandler, and
// the host can make the event data if it delivers one.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public struct RaycastResult
    {
        public Vector3 worldPosition;
    }

    public class PointerEventData
    {
        internal PointerEventData(RaycastResult pointerCurrentRaycast)
        {
            this.pointerCurrentRaycast = pointerCurrentRaycast;
        }

        public RaycastResult pointerCurrentRaycast { get; }
    }
}
