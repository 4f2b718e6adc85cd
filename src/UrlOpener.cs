using UnityEngine;
using UnityEngine.UI;

public class UrlOpener : MonoBehaviour
{
    /// <summary>
    /// Passed unchanged to Application.OpenURL.
    /// </summary>
    [SerializeField] private string url;
    private void Start()
    {
        // Получаем компонент Button, прикрепленный к кнопке
        Button button = GetComponent<Button>();

        // Проверяем, что компонент Button найден
        if (button != null)
        {
            // Подписываемся на событие нажатия кнопки
            button.onClick.AddListener(OpenURL);
        }
    }

    /// <summary>
    /// Public so that UnityEvents can also call it directly.
    /// </summary>
    public void OpenURL()
    {
        // Открываем переданный URL в браузере
        Application.OpenURL(url);
    }
}
