/*
 * Runs the nail mini-game by spawning nails one at a time and, once nailsCount have been used,
 * ending the game and unloading its scene. It listens to the static finish events of MoveOnClick
 * and DeformOnClick, so each finished nail or part triggers the next spawn, and Start spawns the
 * first one. With workTypeBool set, no nails are spawned: the count is taken from the nails
 * already in the scene, and each finish only advances the counter.
 */
using System;
using System.Collections;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NailsHandler : MonoBehaviour
{
    [SerializeField] private GameObject nailPrefab;
    [SerializeField] private string sceneName;
    [SerializeField] private int nailsCount = 3;
    [SerializeField] private bool workTypeBool;
    [SerializeField] private CinemachineVirtualCamera camera;

    public static event Action EndNailsMiniGame;
    public static event Action StartWorkDialogEvent;

    private int spawnedNailsCount;

    private void OnEnable()
    {
        DeformOnClick.PartFinishedEvent += SpawnNewNail;
        MoveOnClick.OnNailFinished += SpawnNewNail;
    }

    private void OnDisable()
    {
        MoveOnClick.OnNailFinished -= SpawnNewNail;
        DeformOnClick.PartFinishedEvent -= SpawnNewNail;
    }

    private void Start ()
    {
        TryToFindAllNails ();
        SpawnNewNail();
    }

    private void TryToFindAllNails ()
    {
        if (!workTypeBool)
        {
            return;
        }
        nailsCount = FindObjectsByType <MoveOnClick>(FindObjectsSortMode.None).Length;
    }

    private void SpawnNewNail()
    {
        // With nailsCount 3, Start makes the first nail, the first two finishes make the second
        // and third, and the third finish starts the unload.
        if (spawnedNailsCount >= nailsCount)
        {
            StartCoroutine(UnloadSceneCoroutine());
            return;
        }
        CreateNail();
        spawnedNailsCount++;
    }

    /// <summary>
    /// Raises EndNailsMiniGame, turns the mini-game camera off after 2 s, then after 2 s more
    /// unloads sceneName and raises StartWorkDialogEvent. These waits use scaled time.
    /// </summary>
    private IEnumerator UnloadSceneCoroutine()
    {
        EndNailsMiniGame?.Invoke();
        yield return new WaitForSeconds(2f);
        camera.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        SceneManager.UnloadSceneAsync (sceneName);
        StartWorkDialogEvent?.Invoke();
    }

    private void CreateNail ()
    {
        if (workTypeBool)
        {
            return;
        }
        // Nails appear 15 units back on z from this object, with a random yaw and a uniform scale
        // between 0.1 and 0.15.
        Quaternion randomRotation = Quaternion.Euler(0, UnityEngine.Random.Range(-180, 180), 0);
        GameObject nail = Instantiate(nailPrefab, new Vector3(transform.position.x, transform.position.y, transform.position.z - 15), randomRotation);
        float randomScale = UnityEngine.Random.Range(0.1f, 0.15f);
        nail.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
    }
}
