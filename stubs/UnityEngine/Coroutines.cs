// Stand-in for the game engine's coroutine types: Coroutine and the instructions a coroutine can yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waiting;
        int frame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Wait(object instruction)
        {
            waiting = instruction;
            frame = Time.frameCount;
            if (instruction is WaitForSeconds w) until = Time.now + w.seconds;
        }

        /// A yielded instruction is first checked on the next frame.
        internal bool Ready() => !done && Time.frameCount > frame && waiting switch
        {
            WaitForSeconds => Time.now >= until - 1e-6,
            CustomYieldInstruction custom => !custom.keepWaiting,
            Coroutine other => other.done,
            AsyncOperation operation => operation.isDone,
            _ => true,
        };
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Unlike Unity's CustomYieldInstruction, this class does not implement IEnumerator; a
    /// Coroutine reads keepWaiting itself instead of stepping the instruction.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float seconds) => until = Time.real + seconds;
        public override bool keepWaiting => Time.real < until - 1e-6;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone => done;
    }
}
