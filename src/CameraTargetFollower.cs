using UnityEngine;

public class CameraTargetFollower : MonoBehaviour
{
    [Header("Target to follow")]
    public Transform player; // Объект игрока.

    [Header("Offset from the player (in world space)")]
    public Vector3 offset = new Vector3(0, 2, 0); // Оффсет от игрока.

    [Header("Smooth movement")]
    public float followSpeed = 5f; // Скорость следования за игроком. Чем выше значение, тем быстрее камера движется.
    public float verticalFollowSpeed = 2f; // Вертикальная скорость следования камеры.

    void LateUpdate()
    {
        // Если указанный target не назначен, выходим из метода
        if (player == null) return;

        // Определяем желаемое положение камеры (согласно offset от игрока)
        Vector3 desiredPosition = player.position + offset;

        // Создаем вектор для будущей позиции камеры
        Vector3 smoothedPosition = transform.position; 

        // Осуществляем плавный переход позиции камеры по осям X и Z
        smoothedPosition.x = Mathf.Lerp(smoothedPosition.x, desiredPosition.x, Time.deltaTime * followSpeed);
        smoothedPosition.z = Mathf.Lerp(smoothedPosition.z, desiredPosition.z, Time.deltaTime * followSpeed);

        // Для Y используем другую скорость - можно регулировать, насколько плавно камера двигается вверх и вниз
        smoothedPosition.y = Mathf.Lerp(smoothedPosition.y, desiredPosition.y, Time.deltaTime * verticalFollowSpeed);

        // Применяем новую позицию камеры
        transform.position = smoothedPosition;
    }
}
