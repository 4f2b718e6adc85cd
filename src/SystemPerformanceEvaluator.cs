/*
 * At start, caps the frame rate at 60. If the machine counts as low-end, it switches to a quality
 * level chosen by name or by position.
 */
using UnityEngine;

public class SystemPerformanceEvaluator : MonoBehaviour
{
    private const int LowCpuThreads = 8;     // Процесори зі слабкими ядрами
    private const int LowRamSizeMB = 16000;
    private const int LowVramSizeMB = 8000;

    private void Start()
    {
        Application.targetFrameRate = 60;

        if (IsLowEndSystem())
        {
            ApplyBalancedGraphicsSettings();
        }
    }

    private bool IsLowEndSystem()
    {
        bool isLowCpu = SystemInfo.processorCount <= LowCpuThreads;
        bool isLowRam = SystemInfo.systemMemorySize <= LowRamSizeMB;
        bool isLowVram = SystemInfo.graphicsMemorySize <= LowVramSizeMB;

        Debug.Log($"[Performance Check] CPU Threads: {SystemInfo.processorCount}, RAM: {SystemInfo.systemMemorySize} MB, VRAM: {SystemInfo.graphicsMemorySize} MB");

        // One weak part is enough: for example, 12 threads and 32000 MB RAM with 6000 MB VRAM
        // still counts as low-end.
        return isLowCpu || isLowRam || isLowVram;
    }

    private void ApplyBalancedGraphicsSettings()
    {
        int balancedQualityLevel = GetBalancedQualityLevel();
        QualitySettings.SetQualityLevel(balancedQualityLevel);

        // Vsync is turned off because Unity ignores targetFrameRate while vsync is on.
        QualitySettings.vSyncCount = 0; 
        Application.targetFrameRate = 60; 

        Debug.Log($"[Performance Adjustment] Graphics quality set to: {QualitySettings.names[balancedQualityLevel]}");
    }

    private int GetBalancedQualityLevel()
    {
        for (int i = 0; i < QualitySettings.names.Length; i++)
        {
            if (QualitySettings.names[i].ToLower().Contains("balanced"))
            {
                return i;
            }
        }

        // The name match ignores case. Without a level named balanced, this takes the middle
        // index; for example, 6 levels give level 3.
        return Mathf.Clamp(QualitySettings.names.Length / 2, 0, QualitySettings.names.Length - 1);
    }
}
