// Stand-in for Unity's UI components (UnityEngine.UI): only the members that the scripts in src/ call.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    // The caption shows the chosen option, as Unity's does.
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        int chosen;

        public int value
        {
            get { return chosen; }
            // Unlike Unity, which clamps the value to the options and raises onValueChanged, this
            // stub stores any number; past the last option the caption goes empty.
            set { chosen = value; RefreshShownValue(); }
        }

        public void ClearOptions() { options.Clear(); value = 0; }

        public void AddOptions(List<string> optionTexts)
        {
            foreach (string option in optionTexts) options.Add(new OptionData(option));
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = chosen < options.Count ? options[chosen].text : string.Empty;
        }
    }
}
