// Stand-in for the Feel asset-store package (MoreMountains.Tools and MoreMountains.Feedbacks): not
// Feel. MMCountdown counts down in Update and fires CountdownCompleteEvent at zero; MMFeedbacks plays
// each of its feedbacks; MMSoundManager keeps the effects volume. Nothing is played or drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.Tools
{
    [Serializable]
    public class MMCountdownFloor
    {
        public float FloorValue;
    }

    public class MMCountdown : MonoBehaviour
    {
        public float CountdownFrom = 60;
        public List<MMCountdownFloor> Floors = new List<MMCountdownFloor> { new MMCountdownFloor() };
        public UnityEvent CountdownCompleteEvent = new UnityEvent();

        private float currentTime;
        private bool countdowning;

        /// <summary>Restarts from CountdownFrom.</summary>
        public void ResetCountdown()
        {
            currentTime = CountdownFrom;
            countdowning = true;
        }

        public void StopCountdown() => countdowning = false;

        public void StartCountdown() => countdowning = true;

        private void Update()
        {
            if (!countdowning) return;
            currentTime -= Time.deltaTime;
            if (currentTime > 0.0001f) return;
            currentTime = 0;
            countdowning = false;
            CountdownCompleteEvent.Invoke();
        }
    }

    public class MMSoundManager : MonoBehaviour
    {
        private float sfxVolume = 1;

        public void SetVolumeSfx(float newVolume) => sfxVolume = newVolume;
    }
}

namespace MoreMountains.Feedbacks
{
    public class MMFeedback : MonoBehaviour
    {
        internal virtual void Play()
        {
        }
    }

    public class MMFeedbackSound : MMFeedback
    {
        public AudioClip Sfx;
    }

    public class MMFeedbacks : MonoBehaviour
    {
        public List<MMFeedback> Feedbacks = new List<MMFeedback>();

        public void Initialization()
        {
        }

        public void PlayFeedbacks()
        {
            foreach (var feedback in Feedbacks) feedback.Play();
        }
    }
}
