// Stand-in for Unity's MonoBehaviour, coroutines and WaitForSeconds (UnityEngine): lifecycle
// messages, StartCoroutine and Invoke, all driven by Engine.Step. Plain C#.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, isOn;

        // Awake once when first active in the hierarchy; OnEnable/OnDisable as "enabled and
        // active" flips; coroutines and invokes stop when the object goes inactive.
        internal override void Refresh()
        {
            if (destroyed)
            {
                return;
            }
            bool active = !dying && go.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
                active = !dying && !destroyed && go.activeInHierarchy;
            }
            bool want = active && enabled;
            if (want && !isOn)
            {
                isOn = true;
                Engine.Send(this, "OnEnable");
            }
            else if (!want && isOn)
            {
                isOn = false;
                Engine.Send(this, "OnDisable");
            }
            if (!active)
            {
                Engine.StopAll(this);
            }
        }

        internal override void AfterClone()
        {
            base.AfterClone();
            awoken = false;
            started = false;
            isOn = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }
    }

    public class YieldInstruction
    {
    }

    // Only the duration lives here: the same instance may be yielded by many coroutines.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int yieldedFrame;
        internal double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }
}
