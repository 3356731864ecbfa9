// Stand-in for the Timers library, which is not served here: loopable timers run by a
// TimersManager component's Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Timers
{
    public class Timer
    {
        internal float interval, elapsed;
        internal Action callback;
        public Action Delegate() => callback;
    }

    public class TimersManager : MonoBehaviour
    {
        readonly List<Timer> timers = new List<Timer>();

        public Timer SetLoopableTimer(UnityEngine.Object owner, float interval, Action callback)
        {
            var timer = new Timer { interval = interval, callback = callback };
            timers.Add(timer);
            return timer;
        }

        public void ClearTimer(Action callback) => timers.RemoveAll(t => t.callback == callback);

        void Update()
        {
            foreach (Timer t in timers.ToList())
            {
                t.elapsed += Time.deltaTime;
                if (t.elapsed + 1e-4f < t.interval || !timers.Contains(t)) continue;
                t.elapsed -= t.interval;
                t.callback();
            }
        }
    }
}
