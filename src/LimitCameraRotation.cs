using Cinemachine;
using UnityEngine;

public class LimitCameraRotation : MonoBehaviour
{
    public CinemachineVirtualCamera virtualCamera; // Виртуальная камера Cinemachine
    public Transform player; // Игрок, за которым должна следовать камера
    public float maxAngle = 10f; // Максимально допустимый угол отклонения от начального положения

    private Quaternion initialRotation; // Начальное направление камеры

    void Start()
    {
        initialRotation = virtualCamera.transform.rotation; // Сохраняем начальное направление камеры
    }

    void LateUpdate()
    {
        // Находим направление, в котором должна быть камера
        Quaternion targetRotation = Quaternion.LookRotation(player.position - virtualCamera.transform.position, Vector3.up);

        // Проверяем, превышает ли угол между текущим и целевым направлениями допустимый предел
        if (Quaternion.Angle(initialRotation, targetRotation) > maxAngle)
        {
            // Если превышает, используем интерполяцию между текущим и целевым направлениями
            targetRotation = Quaternion.RotateTowards(initialRotation, targetRotation, maxAngle);
        }

        // Применяем полученное направление к камере
        virtualCamera.transform.rotation = targetRotation;
    }
}
