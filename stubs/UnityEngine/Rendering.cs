// Stand-in for the game engine's rendering and platform settings (Application, QualitySettings, SystemInfo, Gizmos,
// ScreenCapture, materials, textures, skinned meshes, particles), written from the game's calls; there is no renderer.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Host
    {
        /// Sets the quality levels the project defines (the default is "Performant", "Balanced", "High Fidelity").
        public static void QualityLevels(params string[] names)
        {
            QualitySettings.names = names;
            QualitySettings.SetQualityLevel(QualitySettings.GetQualityLevel());
        }

        static partial void ResetRendering()
        {
            Application.targetFrameRate = -1;
            Application.openedURL = null;
            QualitySettings.names = new[] { "Performant", "Balanced", "High Fidelity" };
            QualitySettings.SetQualityLevel(2);
            QualitySettings.vSyncCount = 1;
            Gizmos.color = Color.white;
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.wireCubes.Clear();
            RenderSettings.skybox = null;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// For a host to read: the last URL the game opened (there is no browser here).
        public static string openedURL { get; internal set; }

        public static void OpenURL(string url)
        {
            Debug.Log($"Open URL: {url}");
            openedURL = url;
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names { get; internal set; } = { "Performant", "Balanced", "High Fidelity" };
        public static int vSyncCount { get; set; } = 1;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Math.Clamp(index, 0, names.Length - 1);
    }

    public static class SystemInfo
    {
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        /// There is no graphics device here, so it has no memory.
        public static int graphicsMemorySize => 0;
    }

    /// Nothing is drawn here: the calls keep the colour and matrix, and a wire cube is recorded for a host to read.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// For a host to read: each wire cube drawn, with the colour and matrix at the call.
        public static readonly List<(Color color, Matrix4x4 matrix, Vector3 center, Vector3 size)> wireCubes = new();
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) => wireCubes.Add((color, matrix, center, size));
    }

    public static class ScreenCapture
    {
        static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        /// There is no rendered image: it writes a blank 1x1 PNG at the path.
        public static void CaptureScreenshot(string filename)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(filename, blankPng);
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }

    public class Material : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture { }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] List<float> m_BlendShapeWeights;

        public void SetBlendShapeWeight(int index, float value)
        {
            while (m_BlendShapeWeights.Count <= index) m_BlendShapeWeights.Add(0);
            m_BlendShapeWeights[index] = value;
        }

        public float GetBlendShapeWeight(int index) => index < m_BlendShapeWeights.Count ? m_BlendShapeWeights[index] : 0;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] int m_MaxParticles = 1000;
        bool playing;

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public int maxParticles { get => system.m_MaxParticles; set => system.m_MaxParticles = value; }
        }
    }
}
