/*
 * Shows the pot in its finished shape. When SlidersHandler raises QuestCompleteEvent, blend shape
 * 0 is set to its full weight of 100. The subscription is removed when the object is destroyed.
 */
using UnityEngine;

public class PotHandler : MonoBehaviour
{
    private SkinnedMeshRenderer skinnedMeshRenderer;

    private void Start()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        SlidersHandler.QuestCompleteEvent += UpdatePotState;
    }

    private void UpdatePotState()
    {
        skinnedMeshRenderer.SetBlendShapeWeight(0, 100);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnDestroy()
    {
        SlidersHandler.QuestCompleteEvent -= UpdatePotState;
    }
}
