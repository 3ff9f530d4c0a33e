// Stand-in for Unity's uGUI controls (UnityEngine.UI): Selectable, Button, Toggle, Slider,
// InputField and Dropdown, with the events the game and the host listen to. Setting a Slider's or
// Dropdown's value from code fires onValueChanged when the value changes: the Slider keeps to
// 0..maxValue, the Dropdown to its options.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        // A click or submit presses the button: onClick runs while it is active and interactable.
        public void Press()
        {
            if (!gameObject.activeInHierarchy || !interactable)
                return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        [SerializeField] private float _max = 1f;
        [SerializeField] private float _value;

        public float maxValue
        {
            get { return _max; }
            set { if (_max != value) { _max = value; Set(_value); } }
        }

        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        private void Set(float v)
        {
            v = v < 0f ? 0f : v > _max ? _max : v;
            if (_value == v)
                return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string _text = "";

        /// <summary>null is kept as "".</summary>
        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        [SerializeField] private int _value;

        /// <summary>Ignored while there are no options; otherwise clamped to them and announced.</summary>
        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || options.Count == 0)
                    return;
                _value = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(_value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
        }
    }
}
