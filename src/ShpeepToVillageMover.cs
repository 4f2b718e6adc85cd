/*
 * Opens and closes a gate. When the plot arc switches to PotterIntroduce, it plays the gate sound,
 * starts the open animation and makes the collider a trigger. When an object tagged Player enters
 * that trigger, the gate closes and the collider turns solid again.
 */
using UnityEngine;

public class ShpeepToVillageMover : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private BoxCollider collider;

    [SerializeField] public AudioSource AAudioSource;
    [SerializeField] public AudioClip GateSound;

    private void Start()
    {
        EventManager.ChangePlotArcForAll += TryToMovePlayer;
        animator.GetComponent<Animator>();
        collider.GetComponentInChildren<BoxCollider>();
        Debug.Log(collider.gameObject);
    }

    private void TryToMovePlayer(EventManager.PlotArcTypes archType)
    {
        if (archType == EventManager.PlotArcTypes.PotterIntroduce)
        {
            AAudioSource.PlayOneShot(GateSound);
            animator.SetBool("OPEN",true);
            // As a trigger the collider stops blocking, so the player walks through and causes the
            // OnTriggerEnter call below.
            collider.isTrigger = true;

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == ("Player"))
        {
            animator.SetBool("CLOSE", true);
            animator.SetBool("OPEN", false);
            collider.isTrigger = false;
        }
    }
}
