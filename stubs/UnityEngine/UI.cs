// Stand-in for the game engine's UI components (UnityEngine.UI graphics, Slider, Button, GraphicRaycaster; Canvas), written from the game's calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public partial class Graphic
    {
        public bool raycastTarget = true;

        /// The screen rectangle is centred on transform.position's x and y, sizeDelta scaled by lossyScale x and y
        /// (rotation ignored); a canvas root placed at a screen point, e.g. (960, 540), puts its children in screen pixels.
        internal bool Holds(Vector2 point)
        {
            Vector3 centre = transform.position, scale = transform.lossyScale;
            Vector2 size = rectTransform.sizeDelta;
            return Mathf.Abs(point.x - centre.x) <= Mathf.Abs(size.x * scale.x) / 2 && Mathf.Abs(point.y - centre.y) <= Mathf.Abs(size.y * scale.y) / 2;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;

        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        /// Every enabled raycast-target Graphic on an active object of this subtree under the point, topmost
        /// (latest in depth-first order) first.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) =>
            resultAppendList.AddRange(gameObject.Subtree(false).SelectMany(g => g.components.OfType<Graphic>())
                .Where(g => !g.destroyed && g.enabled && g.raycastTarget && g.Holds(eventData.position))
                .Reverse().Select(g => new RaycastResult { gameObject = g.gameObject }));
    }
}
