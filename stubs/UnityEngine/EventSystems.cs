// Stand-in for the game engine's UI event system (UnityEngine.EventSystems): pointer clicks on UI, written from the game's calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    /// A left click (button down, then up over the same handler) goes to the click handlers of the first object,
    /// from the topmost UI hit upward through its parents, that has any. Later raycasters count as on top.
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        GameObject pressed;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0)) pressed = HandlerAt(Input.mousePosition);
            if (!Input.GetMouseButtonUp(0)) return;
            GameObject target = pressed;
            pressed = null;
            if (target == null || HandlerAt(Input.mousePosition) != target) return;
            var data = new PointerEventData(this) { position = Input.mousePosition };
            foreach (IPointerClickHandler h in Handlers(target).ToArray()) h.OnPointerClick(data);
        }

        static IEnumerable<IPointerClickHandler> Handlers(GameObject go) =>
            go.components.Where(c => !c.destroyed && (c is not Behaviour b || b.isActiveAndEnabled)).OfType<IPointerClickHandler>();

        GameObject HandlerAt(Vector2 point)
        {
            var hits = new List<RaycastResult>();
            foreach (GraphicRaycaster r in FindObjectsOfType<GraphicRaycaster>().Reverse())
                r.Raycast(new PointerEventData(this) { position = point }, hits);
            if (hits.Count == 0) return null;
            for (Transform t = hits[0].gameObject.transform; t != null; t = t.parent)
                if (Handlers(t.gameObject).Any()) return t.gameObject;
            return null;
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        static partial void ResetUI() => EventSystem.current = null;
    }
}
