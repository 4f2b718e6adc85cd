/*
 * Loads and unloads additive mini-game scenes named after an InteractionTypes value plus "Scene",
 * in response to events from several components. A single handler serves all of these events and
 * toggles: it unloads the scene if it is loaded and loads it otherwise. Loading first shows a
 * loading prefab for half a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;
using System.Collections;
using Cinemachine;
using pelviria;

public class SceneHandler : MonoBehaviour
{
    public enum InteractionTypes
    {
        /// <summary>
        /// Ignored by LoadOrUnloadScene. Every other name, with "Scene" appended, must match a
        /// scene name; for example, HammerWork gives HammerWorkScene.
        /// </summary>
        Null,
        PotterWork,
        ObjectRotating,
        Photo,
        HammerWork,
        ForgeWork
    }

    [SerializeField] private PlayableDirector director;
    [SerializeField] private GameObject loadingAnimPrefab;
    private CinemachineVirtualCamera miniGameCamera;
    private CinemachineVirtualCamera copyOfCamera;

    private void Start()
    {
        SubscribeToEvents();
    }

    private void SubscribeToEvents()
    {
        DialogBehaviour.LoadInterctionScene += LoadOrUnloadScene;
        RotateObjectPlace.LoadMiniGameScene += LoadOrUnloadScene;
        RotateObjectPlace.UnloadMiniGameScene += LoadOrUnloadScene;
        PhotoModeHandler.LoadPhotoScene += LoadOrUnloadScene;
        PhotoModeHandler.UnloadPhotoScene += LoadOrUnloadScene;

        TestShokBlin.EndGame += LoadOrUnloadScene;
        MagneticAlignmentHandler.LoadWorkScene += LoadOrUnloadScene;
    }

    private void Update()
    {
        // B unloads ForgeWorkScene and U loads HammerWorkScene directly, bypassing the loaded
        // check in LoadOrUnloadScene.
        if (Input.GetKeyUp(KeyCode.B))
        {
            StartCoroutine(UnloadSceneCoroutine(InteractionTypes.ForgeWork));
        }
        
        if (Input.GetKeyUp(KeyCode.U))
        {
            StartCoroutine(LoadSceneCoroutine(InteractionTypes.HammerWork));
        }
    }

    private void LoadOrUnloadScene(InteractionTypes interaction)
    {
        if(interaction == InteractionTypes.Null)
            return;
        Scene sceneToCheck = SceneManager.GetSceneByName(interaction + "Scene");

        // Load and unload requests share this handler, so the scene's current loaded state decides
        // the direction.
        if (sceneToCheck.isLoaded)
        {
            StartCoroutine(UnloadSceneCoroutine(interaction));
        }
        else
        {
            StartCoroutine(LoadSceneCoroutine(interaction));
        }
    }

    IEnumerator LoadSceneCoroutine(InteractionTypes interaction)
    {
        yield return StartCoroutine(LoadingAnimation());
        // The load starts only after the loading prefab has been shown and removed, and this
        // coroutine does not wait for it to finish.
        SceneManager.LoadSceneAsync(interaction + "Scene", LoadSceneMode.Additive);
    }

    IEnumerator UnloadSceneCoroutine(InteractionTypes interaction)
    {
        // A camera copy is deactivated and then destroyed half a second later, before the unload
        // is awaited.
        if(copyOfCamera != null)
        {
            copyOfCamera.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            Destroy(copyOfCamera.gameObject);
        }
        yield return SceneManager.UnloadSceneAsync(interaction + "Scene");
    }

    IEnumerator LoadingAnimation()
    {
        GameObject loadingObject = Instantiate(loadingAnimPrefab);
        yield return new WaitForSeconds(0.5f);
        Destroy(loadingObject);
    }
    
}
