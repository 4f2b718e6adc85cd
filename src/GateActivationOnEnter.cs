using TMPro;
using UnityEngine;
using UnityEngine.Playables;

public class GateActivationOnEnter : MonoBehaviour
{
    public Animator Animatorrrararararrr;

    private void Start()
    {
        Animatorrrararararrr = GetComponent<Animator>();

    }

    private void OnTriggerEnter(Collider other)
    {
        
            Animatorrrararararrr.SetBool("OPEN", true);
        
    }
}
