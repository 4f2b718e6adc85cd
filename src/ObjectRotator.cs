/*
 * Turns the object by dragging with the left mouse button or, when it is not held, with the
 * Horizontal and Vertical axes. Each frame the input becomes pitch and yaw angles that are stacked
 * onto targetRotation. The transform then eases toward that target, so it keeps turning briefly
 * after input stops.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    [SerializeField] private float rotationSpeed = 5f;
    [SerializeField] private float mouseSensitivity = 0.2f;
    private Vector3 lastMousePosition;
    private bool isDragging = false;
    private Quaternion targetRotation;

    void Start()
    {
        targetRotation = transform.rotation;
    }

    void Update()
    {
        GetPlayerInput();
        ApplyRotation();
    }

    private void GetPlayerInput()
    {
        Vector3 rotationEuler = Vector3.zero;
        if (Input.GetMouseButton(0))
        {
            if (!isDragging)
            {
                isDragging = true;
                // Taking the position when the drag starts makes the first frame's delta zero, so
                // the object does not jump from an old mouse position.
                lastMousePosition = Input.mousePosition;
            }
            Vector3 mouseDelta = Input.mousePosition - lastMousePosition;
            rotationEuler.x = mouseDelta.y * mouseSensitivity;
            rotationEuler.y = -mouseDelta.x * mouseSensitivity;
            lastMousePosition = Input.mousePosition;
        }
        else
        {
            isDragging = false;
            rotationEuler.y = Input.GetAxis("Horizontal") * rotationSpeed;
            rotationEuler.x = -Input.GetAxis("Vertical") * rotationSpeed;
        }
        Quaternion xRotation = Quaternion.AngleAxis(rotationEuler.x, Vector3.right);
        Quaternion yRotation = Quaternion.AngleAxis(rotationEuler.y, Vector3.up);
        // Multiplying on the left applies both turns about world axes, not the object's own.
        targetRotation = yRotation * xRotation * targetRotation;
    }
    private void ApplyRotation()
    {
        // A factor of deltaTime times 10 closes about a sixth of the gap per frame at 60 fps.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 10f);
    }
}
