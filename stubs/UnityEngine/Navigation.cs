// Stand-in for the game engine's navigation (UnityEngine.AI: NavMeshAgent, NavMesh), written from the game's calls.
using System;

namespace UnityEngine.AI
{
    /// The agent walks straight to its destination; there is no path search, so pathPending is always false.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3 target;

        public Vector3 destination { get => target; set => SetDestination(value); }
        public float remainingDistance { get; private set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            remainingDistance = Vector3.Distance(transform.position, target);
            return true;
        }

        internal void Walk(float dt)
        {
            if (!hasPath) return;
            Vector3 from = transform.position;
            float left = Vector3.Distance(from, target);
            if (left > stoppingDistance)
            {
                // It moves at full speed at once and never turns, unlike Unity's agent, which
                // accelerates and by default faces its path.
                transform.position = Vector3.MoveTowards(from, target, speed * dt);
                velocity = dt > 0 ? (transform.position - from) / dt : Vector3.zero;
                left = Vector3.Distance(transform.position, target);
            }
            if (left <= stoppingDistance)
            {
                velocity = Vector3.zero;
                hasPath = false;
            }
            remainingDistance = left;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    /// The walkable surface is the ground plane y = 0.
    public static class NavMesh
    {
        /// <summary>
        /// areaMask is ignored, unlike Unity, which samples only areas in the mask.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        static partial void StepNavigation()
        {
            foreach (AI.NavMeshAgent agent in Object.FindObjectsOfType<AI.NavMeshAgent>()) if (agent.enabled) agent.Walk(Time.deltaTime);
        }
    }
}
