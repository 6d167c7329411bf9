// Stands in for UnityEngine.MonoBehaviour: the base of the game's scripts, with Invoke timers and coroutines
// that Engine.Frame runs (coroutines stop when the object goes inactive; timers stop only when it is destroyed).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        class InvokeTimer
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double time;
            internal float repeatRate;
        }

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static bool atEndOfFrame;

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeTimer { owner = this, methodName = methodName, time = Time.now + time, repeatRate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(timer => ReferenceEquals(timer.owner, this) && timer.methodName == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return invokes.Exists(timer => ReferenceEquals(timer.owner, this) && timer.methodName == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            StopCoroutines(this, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = this, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Component owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner) && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                }
            }
        }

        // Runs a coroutine up to its next yield: a nested IEnumerator runs inside it; null or any other value
        // waits one frame, WaitForSeconds that much game time, WaitForEndOfFrame the frame's end.
        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator routine = co.stack.Peek();
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = routine.Current;
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                co.endOfFrame = current is WaitForEndOfFrame;
                co.wakeFrame = co.endOfFrame && !atEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                co.wakeTime = current is WaitForSeconds ? Time.now + ((WaitForSeconds)current).seconds : 0;
                return;
            }
            co.done = true;
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            atEndOfFrame = endOfFrame;
            foreach (Coroutine co in coroutines.ToArray())
            {
                co.done |= co.owner.destroyed;
                if (!co.done && co.endOfFrame == endOfFrame && co.wakeFrame <= Time.frameCount && Time.now + 1e-5 >= co.wakeTime)
                {
                    Step(co);
                }
            }
            atEndOfFrame = false;
            coroutines.RemoveAll(co => co.done);
        }

        internal static void RunInvokes()
        {
            invokes.RemoveAll(timer => timer.owner.destroyed);
            foreach (InvokeTimer timer in invokes.ToArray())
            {
                while (invokes.Contains(timer) && !timer.owner.destroyed && Time.now + 1e-5 >= timer.time)
                {
                    if (timer.repeatRate > 0f)
                    {
                        timer.time += timer.repeatRate;
                    }
                    else
                    {
                        invokes.Remove(timer);
                    }
                    Engine.Call(timer.owner, timer.methodName, null);
                }
            }
        }

        internal static void Clear()
        {
            coroutines.Clear();
            invokes.Clear();
        }
    }
}
