// Stand-in for the Unity engine, written for this project: the UI controls that the scripts use, as
// plain state (nothing is drawn). Clicks come from the host through Button.onClick.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    /// <summary>
    /// Unlike Unity's Slider and Toggle, setting value or isOn here raises no onValueChanged event;
    /// neither class has one.
    /// </summary>
    public class Slider : Selectable
    {
        private float _value;
        public float minValue;
        public float maxValue = 1f;

        public float value
        {
            get { return Math.Clamp(_value, minValue, maxValue); }
            set { _value = Math.Clamp(value, minValue, maxValue); }
        }
    }
}
