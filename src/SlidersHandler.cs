/*
 * Spawns a limited number of slider prefabs. Each TestShokBlin.SliderType signal adds one under
 * the canvas with a random rotation. Once slidersToSpawn sliders exist, the next signal raises
 * QuestCompleteEvent instead of spawning.
 */
using System;
using UnityEngine;

public class SlidersHandler : MonoBehaviour
{
    [SerializeField] private int slidersToSpawn;
    [SerializeField] private GameObject sliderPrefab;
    [SerializeField] private Canvas canvas;

    private int spawnedSliders = 0;

    public static event Action<bool> IsShowSliderEvent;
    public static event Action QuestCompleteEvent;

    void Start()
    {
        TestShokBlin.SliderType += SpawnSlider;
    }

    private bool IsCouldSpawnSlider()
    {
        bool isCouldSpawn = false;

        // With slidersToSpawn at 3, signals one to three spawn sliders and the fourth raises the
        // completion event; every later signal raises it again.
        if (spawnedSliders < slidersToSpawn)
        {
            isCouldSpawn = true;
        }
        else
        {
            QuestCompleteEvent();
        }

        return isCouldSpawn;
    }

    private void SpawnSlider()
    {
        if (!IsCouldSpawnSlider())
        {
            return;
        }

        Debug.Log(spawnedSliders);

        GameObject clickZone = Instantiate(sliderPrefab);

        clickZone.transform.SetParent(canvas.transform);

        RotateToCenter(clickZone);

        spawnedSliders++;
    }

    private void RotateToCenter(GameObject slider)
    {
        // Integer Range excludes its upper bound, so the angle is a whole degree from 0 to 360.
        slider.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 361));
    }

    private void OnSliderComplete()
    {
    }

    private void OnDestroy()
    {
        TestShokBlin.SliderType -= SpawnSlider;
    }
}
