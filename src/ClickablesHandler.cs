/*
 * Spawns a random number of ClickableButton copies inside a UI zone whenever
 * TestShokBlin.ClikerType fires, and counts their OnClicked events. Once the number of clicks
 * matches the number of buttons, it raises QuestCompleted and resets the count.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using System.Linq;

public class ClickablesHandler : MonoBehaviour
{
    [Header("General Settings")]
    [SerializeField] private RectTransform spawningZone;
    [SerializeField] private ClickableButton clicker;


    private int countObjectsToSpawn;
    private int countOfCompletedClickers = 0;



    public static event Action QuestCompleted;
    private void Start()
    {
        TestShokBlin.ClikerType += PerformClickerSpawning;
        ClickableButton.OnClicked += IsQuestCompleted;
        SetCountOfObjectsToSpawn();
    }


    private void SetCountOfObjectsToSpawn() 
    {
        // The integer Random.Range excludes the upper bound, so the count is 1, 2 or 3.
        countObjectsToSpawn = UnityEngine.Random.Range(1, 4);
    }
    private void IsQuestCompleted() 
    {
        // With 3 buttons, the first and second clicks raise the count to 1 and 2. On the third, 2
        // + 1 is not below 3, so the quest completes and the count returns to 0.
        if ((countOfCompletedClickers + 1) < countObjectsToSpawn) 
        {
            countOfCompletedClickers++;
            return;
        }
        QuestCompleted.Invoke();
        countOfCompletedClickers = 0;
    }
    private void PerformClickerSpawning() 
    {
        SetCountOfObjectsToSpawn();
        for (int i = 0; i < countObjectsToSpawn; i++) 
        {
            SpawnClickableButton();
        }
    }
    private void SpawnClickableButton() 
    {
        var pos = SetRandomPosition();

        var butt = Instantiate(clicker.gameObject, spawningZone.transform);
        if(butt != null) 
            butt.GetComponent<RectTransform>().anchoredPosition = pos;
    }

    private Vector3 SetRandomPosition()
    {
        Vector3 pos;
        do
        {
            // Each candidate lies within half the zone's width and height either side of zero. It
            // is drawn again while any child already in the zone lies within 120 units of it.
            pos = new Vector3(Random.Range(-spawningZone.rect.width / 2 , spawningZone.rect.width / 2),
                                         Random.Range(-spawningZone.rect.height / 2, spawningZone.rect.height / 2),0);
        }
        while (spawningZone.Cast<Transform>().Any(child =>Vector3.Distance(child.GetComponent<RectTransform>().anchoredPosition, pos) < 120f));
        return pos;
    }

    private void OnDestroy()
    {
        TestShokBlin.ClikerType -= PerformClickerSpawning;
        ClickableButton.OnClicked -= IsQuestCompleted;
    }
}
