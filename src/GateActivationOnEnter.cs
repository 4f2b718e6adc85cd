/*
 * Sets the Animator's OPEN flag when any collider enters this trigger, and nothing here clears it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Playables;

public class GateActivationOnEnter : MonoBehaviour
{
    public Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();

    }

    private void OnTriggerEnter(Collider other)
    {
        
            animator.SetBool("OPEN", true);
        
    }
}
