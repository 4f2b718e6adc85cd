/*
 * A trigger zone that, when a Player-tagged collider enters, starts three coroutines on this
 * object: one pauses the camera look-at, one glides the camera along a curve and one moves the
 * player back. The three targets are found once, in Start.
 */
using TMPro;
using UnityEngine;

public class PlayerCatcher : MonoBehaviour
{
    public CameraStopper CameraStopper;
    public PlayerReturnerNEW PlayerReturnerNEW;
    public CameraGlider CameraGlider;

    void Start()
    {
        CameraStopper = FindObjectOfType<CameraStopper>();
        CameraGlider = FindObjectOfType<CameraGlider>();
        PlayerReturnerNEW = FindObjectOfType<PlayerReturnerNEW>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            StartCoroutine(CameraStopper.PauseLookAt());
            StartCoroutine(CameraGlider.MoveAlongCurve());

            StartCoroutine(PlayerReturnerNEW.MoovePlayerBack());  //по прикоснавению возвращает игрока назад и гасит камеру на время этого сценария

        }

    }

}
