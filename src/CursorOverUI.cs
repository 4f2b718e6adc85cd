using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shifts its own UI element by Offset toward the chosen side while the mouse is over it, and
/// shifts it back by the same amount once the mouse leaves.
/// </summary>
public class CursorOverUI : MonoBehaviour
{
    private RectTransform rectTransform;
    /// <summary>
    /// Picks the axis and sign of the hover shift; Left and Down subtract Offset, Right and Up add
    /// it.
    /// </summary>
    [SerializeField] private sideToMoove SideToMoove;
    public float Offset;
    /// <summary>
    /// True while the element sits shifted, so the shift is applied once per hover and undone once
    /// after it.
    /// </summary>
    private bool isMoved;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (IsPointerOverUIElement())
        {
            // Moves only on the first hovered frame: with Offset 10 and Left, x goes from 0 to -10
            // once, not every frame.
            if (!isMoved)
            {
                if (SideToMoove == sideToMoove.Left)
                {
                    rectTransform.anchoredPosition += new Vector2(-Offset, 0);
                }

                if (SideToMoove == sideToMoove.Right)
                {
                    rectTransform.anchoredPosition += new Vector2(Offset, 0);
                }

                if (SideToMoove == sideToMoove.Up)
                {
                    rectTransform.anchoredPosition += new Vector2(0, Offset);
                }

                if (SideToMoove == sideToMoove.Down)
                {
                    rectTransform.anchoredPosition += new Vector2(0, -Offset);
                }

                isMoved = true;
            }
        }
        else if (isMoved)
        {
            // Applies the opposite sign of the earlier shift, returning x from -10 to 0.
            if (SideToMoove == sideToMoove.Left)
            {
                rectTransform.anchoredPosition += new Vector2(Offset, 0);
            }

            if (SideToMoove == sideToMoove.Right)
            {
                rectTransform.anchoredPosition += new Vector2(-Offset, 0);
            }

            if (SideToMoove == sideToMoove.Up)
            {
                rectTransform.anchoredPosition += new Vector2(0, -Offset);
            }

            if (SideToMoove == sideToMoove.Down)
            {
                rectTransform.anchoredPosition += new Vector2(0, Offset);
            }

            isMoved = false;
        }
    }

    private bool IsPointerOverUIElement()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        // Needs a GraphicRaycaster on this object or a parent to hit-test the pointer.
        GetComponentInParent<GraphicRaycaster>().Raycast(eventData, results);

        // Any hit on this exact object counts, even under another graphic; hits on its children
        // alone do not.
        return results.Exists((r) => r.gameObject == this.gameObject);
    }

    public enum sideToMoove
    {
        Left,
        Right,
        Up,
        Down
    }
}
