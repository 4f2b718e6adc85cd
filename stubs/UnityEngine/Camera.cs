// Stand-in for the game engine's Camera (a perspective camera at its transform), written from the game's calls.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// The direction through a pixel, in the camera's own space at depth 1 (the screen centre looks along forward).
        Vector3 Through(Vector3 screenPos)
        {
            float half = Screen.height / 2f, tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3((screenPos.x - Screen.width / 2f) / half * tan, (screenPos.y - half) / half * tan, 1);
        }

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position, transform.rotation * Through(pos));

        /// pos.z is the distance ahead of the camera along its forward.
        public Vector3 ScreenToWorldPoint(Vector3 pos) => transform.position + transform.rotation * (Through(pos) * pos.z);
    }
}
