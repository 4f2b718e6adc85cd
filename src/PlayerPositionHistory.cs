using System.Collections.Generic;
using UnityEngine;

public class PlayerPositionHistory : MonoBehaviour
{
    // Очередь для хранения позиций
    private Queue<Vector3> positionHistory = new Queue<Vector3>();

    // Настройки истории
    private float historyDuration = 4f; // Хранить историю за последние 4 секунды
    private float timeStep = 1f;        // Записывать позиции с интервалом 1 секунда
    private float timeSinceLastRecord = 0f;

    // Свойство для доступа к позиции игрока 4 секунды назад
    public Vector3 Position4SecondsAgo { get; private set; }

    void Update()
    {
        timeSinceLastRecord += Time.deltaTime;

        // Записываем позицию каждые timeStep секунды
        if (timeSinceLastRecord >= timeStep)
        {
            positionHistory.Enqueue(transform.position);
            timeSinceLastRecord = 0f;
        }

        // Удаляем старые записи, если история превышает заданную длину
        while (positionHistory.Count > 0 && positionHistory.Count * timeStep > historyDuration)
        {
            positionHistory.Dequeue();
        }

        // Обновляем позицию 4 секунды назад, если хранится достаточно данных
        if (positionHistory.Count > 0)
        {
            Position4SecondsAgo = positionHistory.Peek();
        }
    }
}
