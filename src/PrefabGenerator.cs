/*
 * Builds a column of prefab instances under this WorkingPlace: T adds a block on top and H removes
 * the top one. Other code can read the list, pick a random block or ask which worker type the
 * place serves. The list is the only record of the stack, kept in order from bottom to top, and
 * its count sets the height of the next block.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabGenerator : WorkingPlace
{
    [SerializeField] private GameObject prefab;
    [SerializeField] private List<GameObject> spawnedPrefabs = new List<GameObject>();
    private float spacing = 0.1f;

    public WorkingPlace.WorkerType recipientType;

    void Update ()
    {
       if (Input.GetKeyDown (KeyCode.T))
        {
            AddBlockToColumn ();
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            RemoveBlockFromColumn ();
        }
    }

    public void AddBlockToColumn ()
    {
        // Each block sits 0.1 above the one before it, so the fourth block (count 3) goes at y
        // plus 0.3.
        float newY = transform.position.y + spawnedPrefabs.Count * spacing;
        Vector3 newPosition = new Vector3(transform.position.x, newY, transform.position.z);
        float randomRotation = UnityEngine.Random.Range(0f, 360f);
        // Each block lies on its side (90 on z) with a random turn about y and is parented to this
        // object.
        GameObject newBlock = Instantiate(prefab, newPosition, Quaternion.Euler(0, randomRotation, 90), transform);
        newBlock.name = $"Stacked_Prefab_{spawnedPrefabs.Count}";
        spawnedPrefabs.Add(newBlock);
    }

    public void RemoveBlockFromColumn()
    {
        if (spawnedPrefabs.Count > 0)
        {
            Destroy(spawnedPrefabs[spawnedPrefabs.Count - 1]);
            spawnedPrefabs.RemoveAt(spawnedPrefabs.Count - 1);
        }
        else
        {
            Debug.LogWarning("Нет объектов для удаления.");
        }
    }

    public List <GameObject> GetSpawnedPrefabs ()
    {
        return spawnedPrefabs;
    }
    
    public Transform GetRandomSpawnedPrefab ()
    {
        // This needs at least one block. The int Range excludes its upper bound, so any index from
        // 0 to Count minus 1 can be picked.
        return spawnedPrefabs [UnityEngine.Random.Range(0, spawnedPrefabs.Count)].transform;
    }

    public WorkingPlace.WorkerType GetWorkType ()
    {
        return recipientType;
    }
}
