using UnityEngine;
using UnityEngine.UI;


public class GraphicSettingsHandler : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void HandleGraphicSlider()
    {
    }
}
