/*
 * In the loaded rotation scene, Start subscribes to RotateObjectPlace and then raises
 * RotatingSceneOpened, whose handler replies synchronously with the prefab to clone. Subscribing
 * first is what lets that reply arrive. The clone is placed at a fixed point and destroyed on
 * DeletePrefab.
 */
using System;
using UnityEngine;

public class RotatingPrefabSpawner : MonoBehaviour
{
    private GameObject prefabClone;

    public static event Action RotatingSceneOpened;
    private void Start()
    {
        RotateObjectPlace.ShowUpPrefab += SpawnPrefab;
        RotateObjectPlace.DeletePrefab += DestroyPrefab;
        RotatingSceneOpened?.Invoke();
    }

    private void SpawnPrefab(GameObject prefab)
    {
        prefabClone = Instantiate(prefab);
        prefabClone.transform.position = new Vector3(0, 1, -8);
    }

    private void DestroyPrefab()
    {
        Destroy(prefabClone);
    }

    private void OnDestroy()
    {
        RotateObjectPlace.ShowUpPrefab -= SpawnPrefab;
        RotateObjectPlace.DeletePrefab -= DestroyPrefab;
    }
}
