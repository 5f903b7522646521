// Stand-in for TextMesh Pro (TMPro): UI text, input field and dropdown keeping their values and raising their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36;
        // No font metrics here: about half an em per character on the longest line.
        public float preferredWidth => (text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f;
    }

    /// <summary>
    /// Nothing is rendered or laid out; only the text value is kept.
    /// </summary>
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        private string _text = "";
        public TMP_Text textComponent { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (_text == value) return;
                _text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        private int _value;
        public TMP_Text captionText { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public bool IsExpanded { get; private set; }

        public int value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, 0, options.Count - 1);
                if (options.Count == 0 || value == _value) return;
                _value = value;
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData(t)));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = options.Count > 0 ? options[Mathf.Clamp(_value, 0, options.Count - 1)].text : "";
        }

        // The list opened from the template, as TMP builds it on Show.
        public RectTransform template { get; set; }
        private GameObject _list;

        /// <summary>
        /// Unlike TMP, no option items or blocker are built and nothing here hides the list again,
        /// so IsExpanded stays true once set.
        /// </summary>
        public void Show()
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            IsExpanded = true;
            if (template == null || _list != null) return;
            _list = Instantiate(template.gameObject, transform);
            _list.name = "Dropdown List";
            _list.SetActive(true);
        }

        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Show(); }
    }
}
