using UnityEngine;

public class AnimationsHandler : MonoBehaviour
{
    private Animator animator;

    public enum AnimationState
    {
        IsWalking = 0,
        IsRunning = 1,
        IsSitting = 2
    };

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    void SetBool(string s, bool b)
    {
        animator.SetBool(s, b);
    }

    private void WalkingAnim(bool isWalking)
    {
        // The enum member's name, "IsWalking", doubles as the Animator bool parameter name, so
        // renaming the member breaks the link.
        SetBool(AnimationState.IsWalking.ToString(), isWalking);
    }
}
