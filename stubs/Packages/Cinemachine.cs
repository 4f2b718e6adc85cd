// Stand-in for the camera rig package (Cinemachine): virtual cameras, their parts and the brain that picks the live one, written from the game's calls.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cinemachine
{
    public interface ICinemachineCamera { }

    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        internal static int enables;
        internal int enableOrder;

        public Transform m_LookAt, m_Follow;
        public int m_Priority = 10;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40 };

        public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public Transform Follow { get => m_Follow; set => m_Follow = value; }
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public GameObject VirtualCameraGameObject => gameObject;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();

        void OnEnable() => enableOrder = ++enables;
    }

    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_CameraDistance = 10;
    }

    public class CinemachineTrackedDolly : CinemachineComponentBase
    {
        public float m_PathPosition;
    }

    public class CinemachineCollider : MonoBehaviour
    {
        public bool m_AvoidObstacles;
    }

    /// The live camera is the enabled one of highest Priority; on a tie, the one enabled latest. Like the engine's
    /// brain, it picks it in its LateUpdate: a camera enabled since then is not live yet (before the first pick, or
    /// once the live one is destroyed, it picks at once).
    public class CinemachineBrain : MonoBehaviour
    {
        ICinemachineCamera live;

        public ICinemachineCamera ActiveVirtualCamera => live as CinemachineVirtualCamera ? live : Pick();

        void LateUpdate() => live = Pick();

        ICinemachineCamera Pick() => Object.FindObjectsOfType<CinemachineVirtualCamera>().Where(c => c.enabled)
            .OrderByDescending(c => c.Priority).ThenByDescending(c => c.enableOrder).FirstOrDefault();
    }

    public sealed class CinemachineCore
    {
        public static CinemachineCore Instance { get; } = new CinemachineCore();

        public CinemachineBrain GetActiveBrain(int index) => Object.FindObjectsOfType<CinemachineBrain>().Where(b => b.enabled).ElementAtOrDefault(index);
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        static partial void ResetCameras() => Cinemachine.CinemachineVirtualCamera.enables = 0;
    }
}
