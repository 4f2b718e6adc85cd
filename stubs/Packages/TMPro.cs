// Stand-in for the text rendering package (TMPro: TextMeshPro text and dropdown), written from the game's calls.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text { }

    [RequireComponent(typeof(RectTransform))]
    public class TMP_Dropdown : MonoBehaviour
    {
        public int value;
    }
}
