// Part of the stand-in for WordCrow's Unity scene: makes the UI objects the scene is built of.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
    public static RectTransform Rect(string name, Transform parent, float width = 100, float height = 100, float x = 0, float y = 0)
    {
        RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rect.sizeDelta = new Vector2(width, height);
        rect.anchoredPosition = new Vector2(x, y);
        if (parent != null)
        {
            rect.SetParent(parent, false);
        }
        return rect;
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI component = Rect(name, parent, 200, 40).gameObject.AddComponent<TextMeshProUGUI>();
        component.text = text;
        return component;
    }

    public static Image Image(string name, Transform parent)
    {
        return Rect(name, parent).gameObject.AddComponent<Image>();
    }

    // A button: its Image and Button on one object, and a text inside when it has a label.
    public static Button Button(string name, Transform parent, string label = null)
    {
        GameObject go = Rect(name, parent, 160, 60).gameObject;
        go.AddComponent<Image>();
        if (label != null)
        {
            Text("Label", go.transform, label);
        }
        return go.AddComponent<Button>();
    }

    // An input field; one that takes only whole numbers when asked.
    public static TMP_InputField Input(string name, Transform parent, bool numbers = false)
    {
        GameObject go = Rect(name, parent, 300, 60).gameObject;
        go.AddComponent<Image>();
        TMP_InputField input = go.AddComponent<TMP_InputField>();
        if (numbers)
        {
            input.contentType = TMP_InputField.ContentType.IntegerNumber;
        }
        return input;
    }

    // A GUIObject whose rects[0] is its own rect; with its own Image as images[0] when asked.
    public static GUIObject Gui(string name, Transform parent, float width = 100, float height = 100, bool image = false)
    {
        RectTransform rect = Rect(name, parent, width, height);
        GUIObject gui = rect.gameObject.AddComponent<GUIObject>();
        gui.rects = new RectTransform[] { rect };
        gui.images = image ? new Image[] { rect.gameObject.AddComponent<Image>() } : new Image[0];
        gui.texts = new TextMeshProUGUI[0];
        gui.buttons = new Button[0];
        return gui;
    }

    // A GUIObject that is one button: its own Image and Button, and its label as texts[0].
    public static GUIObject ButtonGui(string name, Transform parent, string label)
    {
        GUIObject gui = Gui(name, parent, 160, 60, true);
        gui.texts = new TextMeshProUGUI[] { Text("Label", gui.transform, label) };
        gui.buttons = new Button[] { gui.gameObject.AddComponent<Button>() };
        return gui;
    }

    // A GUIObject whose rects[1..] are input fields with these names.
    public static GUIObject InputGui(string name, Transform parent, bool numbers, params string[] inputs)
    {
        GUIObject gui = Gui(name, parent, 500, 60);
        RectTransform[] rects = new RectTransform[inputs.Length + 1];
        rects[0] = gui.rects[0];
        for (int i = 0; i < inputs.Length; i++)
        {
            rects[i + 1] = (RectTransform)Input(inputs[i], gui.transform, numbers).transform;
        }
        gui.rects = rects;
        return gui;
    }
}
