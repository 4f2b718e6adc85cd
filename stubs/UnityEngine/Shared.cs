// Stand-ins for the few engine and package types that several parts of the stand-in share: the rendered
// components that the tweening replacement animates, the screen, and ScriptableObject.
using System;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here unless the host sets it, where the engine reports the real
        /// window or screen size.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public partial class Renderer : Component { }

    public partial class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public enum LightType { Spot, Directional, Point }

    public partial class Light : Behaviour
    {
        public LightType type = LightType.Directional;
        public float intensity = 1;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public partial class Image : Graphic
    {
        public float fillAmount = 1;
    }
}

namespace TMPro
{
    public partial class TMP_Text : Graphic
    {
        public string text = "";
    }
}
