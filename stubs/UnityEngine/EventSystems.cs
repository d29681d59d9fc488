// Stand-in for Unity's pointer events (UnityEngine.EventSystems), which can't be had here; the host
// calls OnPointerDown when it clicks an object.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
