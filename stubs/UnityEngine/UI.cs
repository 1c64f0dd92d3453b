// Stand-in for Unity UI and events (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems).
// Not Unity: nothing is drawn. A button is pressed by the host through Button.Press, which invokes
// onClick only while the button is active in the hierarchy and enabled. Setting InputField.text
// raises onValueChanged and shows the text in its textComponent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        /// <summary>
        /// Does nothing here; in Unity it resizes the rectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>The host's press: invokes onClick only while active in the hierarchy and enabled.</summary>
        public bool Press()
        {
            // Unity's Button also checks interactable before invoking onClick; there is no such
            // flag here.
            if (!isActiveAndEnabled) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class InputField : UIBehaviour
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text == value) return;
                m_Text = value ?? "";
                if (textComponent != null) textComponent.text = m_Text;
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Unity's CanvasScaler starts at 800 by 600.
        /// </summary>
        public Vector2 referenceResolution = new Vector2(750, 1334);
    }
}
