/*
 * Button handler that writes the selected option indices of two dropdowns into a text label, or
 * shows an error when the placeholder dropdown has no selection.
 */
using UnityEngine;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder;

    // Это метод, который будет вызван при выполнении события.
    public void OnButtonClick()
    {
        if (dropdownWithPlaceholder.value > -1)
        {
            // For example, indices 2 and 0 give "Selected values:", then a new line and "2 - 0".
            text.text = "Selected values:" + '\n' +
                        dropdownWithoutPlaceholder.value + " - " +
                        dropdownWithPlaceholder.value;
        }
        else
        {
            text.text = "Error: Please make a selection";
        }
    }
}
