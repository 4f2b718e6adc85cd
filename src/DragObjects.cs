using UnityEngine;

/// <summary>
/// Drags objects tagged Draggable with the left mouse button, keeping them at the grab distance
/// from the camera.
/// </summary>
public class DragObjects : MonoBehaviour
{
    [SerializeField] Camera mainCamera;
    private GameObject selectedObject; 
    private Vector3 offset;          
    private float zDistance;          

    void Update()
    {
        // При натисканні кнопки миші
        if (Input.GetMouseButtonDown(0))
        {
            // Only the first collider hit counts, so a non-Draggable object in front prevents the
            // grab.
            RaycastHit hit;
            // Виконуємо рейкаст
            if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit))
            {
                // Якщо попали на об'єкт з тегом "Draggable"
                if (hit.collider.CompareTag("Draggable"))
                {
                    selectedObject = hit.collider.gameObject; // Зберігаємо вибраний об'єкт
                    zDistance = Vector3.Dot(hit.point - mainCamera.transform.position, mainCamera.transform.forward); // Фіксуємо відстань до об'єкта
                    offset = selectedObject.transform.position - hit.point; // Зберігаємо відступ між випаданням та центром об'єкта
                }
            }
        }

        // Якщо кнопку миші зажато і є об'єкт для пересування
        if (Input.GetMouseButton(0) && selectedObject != null)
        {
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = zDistance; // Використовуємо збережену відстань до об'єкта
            // Adding offset keeps the grabbed point under the cursor instead of snapping the
            // object's center to it.
            Vector3 worldPosition = mainCamera.ScreenToWorldPoint(mousePosition) + offset; // Перетворюємо координати на екрані в 3D coords
            selectedObject.transform.position = worldPosition; // Оновлюємо позицію об'єкта
        }

        // При відпусканні кнопки миші
        if (Input.GetMouseButtonUp(0))
        {
            // Release always clears the selection, whether or not anything was grabbed.
            selectedObject = null; // Звільняємо вибраний об'єкт
        }
    }
}
