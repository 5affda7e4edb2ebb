// Stand-in for TextMeshPro (namespace TMPro): texts measured from their characters, and input fields.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        // Not TextMeshPro's: the fixed size of a character and of a line that the stand-in measures with.
        public const float CharacterWidth = 10f;
        public const float LineHeight = 20f;

        [SerializeField] private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        // The widest line times the width of a character.
        public float preferredWidth
        {
            get
            {
                int widest = 0;
                foreach (string line in Lines())
                {
                    if (line.Length > widest) widest = line.Length;
                }
                return widest * CharacterWidth;
            }
        }

        // The number of lines times the height of a line; a closing newline starts no line.
        public float preferredHeight
        {
            get { return Lines().Length * LineHeight; }
        }

        private string[] Lines()
        {
            if (m_text.Length == 0) return new string[0];
            return m_text.TrimEnd('\n').Split('\n');
        }

        public void ForceMeshUpdate()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            IntegerNumber
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        // Set from code: no event.
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
        }

        // Not TextMeshPro's API: what a user does, typing the text into the empty field and leaving
        // it. An IntegerNumber field takes only digits, and a minus in front.
        public bool Type(string typed)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            string kept = "";
            foreach (char c in typed ?? "")
            {
                if (contentType == ContentType.IntegerNumber && !(char.IsDigit(c) || (c == '-' && kept.Length == 0))) continue;
                kept += c;
            }
            m_Text = kept;
            onEndEdit.Invoke(m_Text);
            return true;
        }
    }
}
