using UnityEngine;

public class CameraCollisionHandler2 : MonoBehaviour
{
    public Transform target;
    public LayerMask obstacleLayer; // Слой, который сдвигает камеру
    public float adjustmentSpeed = 5f; // Скорость возвращения камеры в стартовую позицию
    public float collisionRadius = 0.5f; // Радиус проверки столкновений

    private Vector3 defaultPosition;

    void Start()
    {
        if (target == null)
        {
            Debug.LogError("No Object to slide");
            this.enabled = false;
            return;
        }
        defaultPosition = transform.localPosition;
    }

    void LateUpdate()
    {
        // Рассчитываем стартовую позицию относительно игрока (целевого объекта)
        
        Vector3 desiredPosition = target.position + target.TransformDirection(defaultPosition);
        
        
        Vector3 directionToCamera = desiredPosition - target.position;
        
        RaycastHit hit;

        // Если камера касается слоя, сдвигаем её вперёд
        if (Physics.CheckSphere(desiredPosition, collisionRadius, obstacleLayer))
        {
            if (Physics.Raycast(target.position, directionToCamera.normalized, out hit, directionToCamera.magnitude, obstacleLayer))
            {
                // Сдвигаем камеру к точке столкновения
                desiredPosition = hit.point - (directionToCamera.normalized * collisionRadius);
            }
        }

        // Плавное возвращение камеры в стартовую позицию
        transform.position = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * adjustmentSpeed);
    }

    // Метод для отладки камерной области
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, collisionRadius);
    }
}
