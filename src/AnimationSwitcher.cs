using UnityEngine;

public class AnimationSwitcher : PlayerRoot {
    private Animator _animator;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an Animator on this same GameObject; otherwise _animator stays null.
        _animator = GetComponent<Animator>();
    }

    private void PlaySitAnimation()
    {

    }

}
