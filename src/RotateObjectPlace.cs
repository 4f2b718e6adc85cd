/*
 * Toggles an object-rotation mini-game when the player interacts inside the search radius. The
 * first interaction requests the ObjectRotating scene and disables the camera effect handler. Once
 * the loaded scene's spawner raises RotatingSceneOpened, LoadPrefab hands the configured prefab
 * over through ShowUpPrefab. The next interaction deletes that prefab, requests the unload and
 * re-enables the camera handler. isMiniGameStarted carries the state between these steps.
 */
using System;
using UnityEngine;
using pelviria;
using Cinemachine;
using DG.Tweening;
using InteractionTypes = SceneHandler.InteractionTypes;

public class RotateObjectPlace : MonoBehaviour
{
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private float searchingRadius;
    [SerializeField] private GameObject prefab;
    
    public static event Action<GameObject> ShowUpPrefab;
    public static event Action<InteractionTypes> LoadMiniGameScene;
    public static event Action<InteractionTypes> UnloadMiniGameScene;
    public static event Action DeletePrefab;

    private CameraEffectHandler disabledCamera;

    [SerializeField] private bool isMiniGameStarted;

    private void Start()
    {
        EventManager.TriedToInteract += HandleMiniGame;
        RotatingPrefabSpawner.RotatingSceneOpened += LoadPrefab;
        
        disabledCamera = FindAnyObjectByType<CameraEffectHandler>();
    }

    private bool IsPlayerInZone()
    {
        Collider[] hitColliders =
            Physics.OverlapSphere(transform.position, searchingRadius, layerMask);

        if (hitColliders.Length != 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ending checks neither the zone nor the dialog state, so any interaction closes a running
    /// mini-game.
    /// </summary>
    private void HandleMiniGame()
    {
        if (isMiniGameStarted)
            EndMiniGame();
        else
            SetupMiniGame();
    }

    private void SetupMiniGame()
    {
        if (IsPlayerInZone() && DialogBehaviour.isDialogStarted == false)
        {
            LoadMiniGameScene?.Invoke(InteractionTypes.ObjectRotating);
            disabledCamera.enabled = false;
            isMiniGameStarted = true;
        }
    }

    private void EndMiniGame()
    {
        DeletePrefab?.Invoke();
        UnloadMiniGameScene?.Invoke(InteractionTypes.ObjectRotating);
        disabledCamera.enabled = true;
        isMiniGameStarted = false;
    }

    private void LoadPrefab()
    {
        // The spawner's announcement is ignored unless this place started the mini-game.
        if (isMiniGameStarted)
            ShowUpPrefab?.Invoke(prefab);
    }
}
