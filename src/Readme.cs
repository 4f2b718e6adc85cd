using UnityEngine;

[CreateAssetMenu(menuName = "Information/Readme", order = 1000)]
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;

    /// <summary>
    /// Serializable so that sections can be edited in the inspector.
    /// </summary>
    [System.Serializable]
    public class Section
    {
        public string heading; //заголовок подраздела
        public string text; //текст в окне
        public string linkText; // текст под ссылкой
        public string url; // ссылка
    }
    public bool loadedLayout;
}
