/*
 * Activates the quest hat object when QuestHat raises EnableHat; the handler stays subscribed from
 * Start until this object is destroyed.
 */
using UnityEngine;

public class EnableQuestHat : MonoBehaviour
{
    [SerializeField] GameObject questHat;

    private void Start()
    {
        QuestHat.EnableHat += ShowUpHatInDialogs;
    }

    private void ShowUpHatInDialogs()
    {
        questHat.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        QuestHat.EnableHat -= ShowUpHatInDialogs;
    }
}
