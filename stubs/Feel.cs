// Stand-in for the Feel asset-store package (MoreMountains.Tools and MoreMountains.Feedbacks): not
// Feel. MMCountdown counts down in Update, shows the seconds left in the Text on its object and fires
// CountdownCompleteEvent at zero; MMFeedbacks plays each of its feedbacks (Initialization adds those
// on its object to its list); MMFeedbackHide hides its object a delay after it plays; MMSoundManager
// keeps the effects volume. Nothing is played or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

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
            if (currentTime <= 0.0001f) currentTime = 0;
            if (TryGetComponent(out Text text)) text.text = ((int)Math.Ceiling(currentTime - 0.0001f)).ToString();
            if (currentTime > 0) return;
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

    public class MMFeedbackHide : MMFeedback
    {
        public float Delay = 1;

        private float left = -1;

        internal override void Play() => left = Delay;

        private void Update()
        {
            if (left < 0) return;
            left -= Time.deltaTime;
            if (left > 0.0001f) return;
            left = -1;
            gameObject.SetActive(false);
        }
    }

    public class MMFeedbacks : MonoBehaviour
    {
        public List<MMFeedback> Feedbacks = new List<MMFeedback>();

        public void Initialization()
        {
            foreach (var feedback in gameObject.components.OfType<MMFeedback>())
                if (!Feedbacks.Contains(feedback)) Feedbacks.Add(feedback);
        }

        public void PlayFeedbacks()
        {
            foreach (var feedback in Feedbacks) feedback.Play();
        }
    }
}
