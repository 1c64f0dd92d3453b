// Stand-in for AlexanderBiggs' Timer package: not that package. A registered timer calls its action
// once its seconds have passed unless it is cancelled; a hidden behaviour ticks the timers each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlexanderBiggs
{
    public class Timer
    {
        private static TimerManager manager;
        private readonly Action onComplete;
        private float timeLeft;

        private Timer(float duration, Action onComplete)
        {
            timeLeft = duration;
            this.onComplete = onComplete;
        }

        public static Timer Register(float duration, Action onComplete)
        {
            if (!manager) manager = new GameObject("TimerManager").AddComponent<TimerManager>();
            var timer = new Timer(duration, onComplete);
            manager.timers.Add(timer);
            return timer;
        }

        /// <summary>Drops the timer, so its action is never called.</summary>
        public void Cancel() => manager.timers.Remove(this);

        private class TimerManager : MonoBehaviour
        {
            internal readonly List<Timer> timers = new List<Timer>();

            private void Update()
            {
                foreach (var timer in timers.ToArray())
                {
                    timer.timeLeft -= Time.deltaTime;
                    if (timer.timeLeft > 0.0001f) continue;
                    timers.Remove(timer);
                    timer.onComplete?.Invoke();
                }
            }
        }
    }
}
