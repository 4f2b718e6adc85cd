/*
 * Toggles a photo mode driven by EventManager events. Entering it clones a camera prefab at the
 * active virtual camera's position, hides the main canvas, asks for the photo scene to load and
 * freezes time a second later. While the mode is open, the interact event saves a timestamped PNG
 * to the user's Pictures folder and the time event switches between frozen and half speed. Leaving
 * it destroys the active virtual camera, shows the canvas again, restores normal speed and asks
 * for the scene to unload. isAbleToScreenshot alone marks whether the mode is open.
 */
using System;
using System.Collections;
using System.IO;
using Cinemachine;
using UnityEngine;

public class PhotoModeHandler : MonoBehaviour
{ 
    [SerializeField] private GameObject cameraPrefab;
    [SerializeField] private GameObject canvas;
    private string fileName = "screenshot";

    public static event Action<SceneHandler.InteractionTypes> LoadPhotoScene;
    public static event Action<SceneHandler.InteractionTypes> UnloadPhotoScene;

    public static event Action OnTakeScreenshot;

    private bool isAbleToScreenshot = false;
    private bool isTimeFreezed = false;    
    private GameObject clonedCamera;

    private void Start ()
    {
        EventManager.OpenPhotoMode += HandlePhotoMode;
        EventManager.TriedToInteract += TakeScreenshot;
        EventManager.HandleTimeEvent += HandleTime;
        EventManager.ChangePlayerPosition += SetPlayerPosition;
    }

    private void HandlePhotoMode()
    {
        if (isAbleToScreenshot)
        {
            ClosePhotoMode();
            return;
        }
        SetupPhotoMode();
    }

    private void ClosePhotoMode()
    {
        // This stops a pending HandleCameras, so its delayed freeze cannot run after the mode has
        // closed.
        StopAllCoroutines();
        Destroy(GetCurrentCamera().gameObject);
        canvas.SetActive(true);
        UnloadPhotoScene?.Invoke(SceneHandler.InteractionTypes.Photo);
        Time.timeScale = 1;
        isTimeFreezed = false;
        isAbleToScreenshot = false;
    }

    private void SetupPhotoMode ()
    {
        StartCoroutine(HandleCameras());
        isAbleToScreenshot = true;
    }

    private IEnumerator HandleCameras()
    {
        clonedCamera = Instantiate(cameraPrefab);
        clonedCamera.transform.position = GetCurrentCamera().transform.position;
        LoadPhotoScene?.Invoke(SceneHandler.InteractionTypes.Photo);
        canvas.SetActive(false);
        // The wait still runs at time scale 1 here, which gives the photo scene a second before
        // time stops.
        yield return new WaitForSeconds(1);
        Time.timeScale = 0;
        isTimeFreezed = true;
    }

    private void TakeScreenshot()
    {
        if (isAbleToScreenshot)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), fileName + "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png");
            // The event is raised before the capture so listeners can hide their UI and keep it
            // out of the picture.
            OnTakeScreenshot?.Invoke();
            ScreenCapture.CaptureScreenshot(path);
            Debug.Log("Screenshot saved to: " + path);
        }
    }

    private void SetPlayerPosition()
    {
        // Moves the player to the cloned camera's position. clonedCamera is only set once photo
        // mode has been entered.
        FindAnyObjectByType<PlayerMover>().gameObject.transform.position = clonedCamera.transform.position;
    }

    private void HandleTime ()
    {
        if (!isAbleToScreenshot)
        {
            return;
        }
        // Pressing again while frozen resumes at half speed. Normal speed returns only when the
        // mode closes.
        if (isTimeFreezed)
        {
            Time.timeScale = 0.5f;
            isTimeFreezed = false;
            return;
        }
        Time.timeScale = 0;
        isTimeFreezed = true;
    }

    private void OnDestroy()
    {
        EventManager.OpenPhotoMode -= HandlePhotoMode;
        EventManager.TriedToInteract -= TakeScreenshot;
        EventManager.HandleTimeEvent -= HandleTime;
        EventManager.ChangePlayerPosition -= SetPlayerPosition;
    }

    private CinemachineVirtualCamera GetCurrentCamera()
    {
        // Получаем активный Cinemachine Brain
        var brain = CinemachineCore.Instance.GetActiveBrain(0);

        // Returns null when no brain is active or when its live camera is not a
        // CinemachineVirtualCamera.
        return brain?.ActiveVirtualCamera as CinemachineVirtualCamera;
    }
}
