using System.Collections;
using UnityEngine;

/// <summary>
/// Спавнит префаб квестового предмета после того, как игрок забил последний гвоздь в текущем миниигровом контексте.
/// </summary>
public class QuestObjectSpawner : MonoBehaviour
{
    [SerializeField] private GameObject questObjectPrefab;

    /// <summary>
    /// Listens only while enabled, so a disabled spawner ignores the end of the nailing game.
    /// </summary>
    private void OnEnable()
    {
        NailsHandler.EndNailsMiniGame += StartQuestCoroutine;
    }

    private void OnDisable()
    {
        NailsHandler.EndNailsMiniGame -= StartQuestCoroutine;
    }

    private void StartQuestCoroutine()
    {
        StartCoroutine(InstantiateQuestObject());
    }

    private IEnumerator InstantiateQuestObject()
    {
        // Spawns after two seconds. If this GameObject is deactivated before then, Unity stops the
        // coroutine and nothing spawns.
        yield return new WaitForSeconds(2f);
        Instantiate(questObjectPrefab);
    }
}
