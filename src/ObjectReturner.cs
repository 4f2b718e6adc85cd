using System.Collections;
using UnityEngine;

public class ObjectReturner : MonoBehaviour
{
    [Header("Settings")]
    [Tooltip("Layer to detect objects in the zone")]
    [SerializeField] private LayerMask targetLayer;

    // Размеры зоны
    private Vector3 zoneSize;

    private void Awake()
    {
        zoneSize = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    private void Update()
    {
        StartCoroutine(CheckObjectsInZone());
    }

    private IEnumerator CheckObjectsInZone ()
    {
        // Ищем всех игроков, подходящих под слой
        PlayerPositionHistory player = FindObjectOfType<PlayerPositionHistory>();
        Collider[] colliders = Physics.OverlapBox(
            transform.position, // Центр зоны
            zoneSize / 2,      // Половина размера зоны
            Quaternion.identity, // Ориентация зоны
            targetLayer          // Слои для поиска
        );

        yield return null;

        // Для каждого найденного объекта
        foreach (Collider collider in colliders)
        {
            // Перемещаем объект на новую позицию
            collider.transform.position = player.Position4SecondsAgo + Vector3.up * 5;
        }
    }

    // Визуализация зоны в редакторе
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        // Отображение зоны в виде куба
        Vector3 actualZoneSize = new Vector3(transform.localScale.x, transform.localScale.y + 1, transform.localScale.z);
        Gizmos.DrawWireCube(transform.position, actualZoneSize);
    }
}
