// Stand-in for the game engine's animation (UnityEngine.Animator, StateMachineBehaviour), written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
    /// Keeps the parameters the game sets; there are no clips or states (controllers are assets), so a host
    /// calls a StateMachineBehaviour's OnStateEnter as the animator would.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> parameters = new Dictionary<int, float>();

        /// A deterministic 32-bit FNV-1a hash of the name.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        float Get(int id) => parameters.TryGetValue(id, out float v) ? v : 0;

        public void SetBool(int id, bool value) => parameters[id] = value ? 1 : 0;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(int id) => Get(id) != 0;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public void SetInteger(int id, int value) => parameters[id] = value;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public int GetInteger(int id) => (int)Get(id);
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public float GetFloat(int id) => Get(id);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
