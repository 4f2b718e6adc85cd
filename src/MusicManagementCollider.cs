/*
 * A one-time trigger that tells a MusicPlayManager what to do when something first enters it. It
 * can start the first track, set isStopping or set needToStopNOW, depending on function as chosen
 * in the Inspector. Any later entry logs a warning and returns without acting.
 */
using UnityEngine;

public class MusicManagementCollider : MonoBehaviour
{

    private bool isActionDone = false;
    public MusicPlayManager musicPlayManager;

    [SerializeField]
    public Function function;

    public enum Function
    {
        StartTrack,
        TryToEndTrack,
        InstaEndTrack
    }
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("MusicColliderInvoked");
        
        if (isActionDone)
        {
            Debug.LogWarning("SKIPSKISKIPSKIP!!!.");
            return;
        }

        // The flag is set before the action runs, so later entries are ignored even if the action
        // fails.
        isActionDone = true;

        switch (function)
        {
            case Function.StartTrack:
                // The coroutine is started on the manager, so it belongs to that object and not to
                // this collider.
                musicPlayManager.StartCoroutine(musicPlayManager.FirstPlay());
                break;
            
            case Function.TryToEndTrack:
                musicPlayManager.isStopping = true;
                break;
            
            case Function.InstaEndTrack:
                musicPlayManager.needToStopNOW = true;
                break;
        }
    }
}
