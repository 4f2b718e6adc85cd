/*
 * Whenever the editor validates this component, _value becomes the application's target frame
 * rate.
 */
using UnityEngine;

public class del : MonoBehaviour
{
    [SerializeField] int _value = 60;
    private void OnValidate()
    {
        Application.targetFrameRate = _value;
    }
}
