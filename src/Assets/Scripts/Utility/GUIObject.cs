/*
 * Holds a UI element's inspector-assigned rect, image, text and button arrays, which other scripts
 * reach by index. It adds helpers that show or hide the element and change the alpha of its texts
 * and images.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GUIObject : MonoBehaviour
{
    public RectTransform[] rects;
    public Image[] images;
    public TextMeshProUGUI[] texts;
    public Button[] buttons;
    [HideInInspector] public int index;
    [HideInInspector] public float height, width;
    [HideInInspector] public bool selected;

    public void Active(bool b)
    {
        gameObject.SetActive(b);
    }

    /// <summary>
    /// Only the alpha channel changes and RGB stays the same; an empty array is simply skipped.
    /// </summary>
    public void SetAlpha(float a)
    {
        Color col;
        for (int i = 0; i < texts.Length; i++)
        {
            col = texts[i].color;
            col.a = a;
            texts[i].color = col;
        }
        for (int i = 0; i < images.Length; i++)
        {
            col = images[i].color;
            col.a = a;
            images[i].color = col;
        }
    }

    public void SetTextAlpha(float a)
    {
        Color col;
        for (int i = 0; i < texts.Length; i++)
        {
            col = texts[i].color;
            col.a = a;
            texts[i].color = col;
        }
    }

    public void SetImageAlpha(float a)
    {
        Color col;
        for (int i = 0; i < images.Length; i++)
        {
            col = images[i].color;
            col.a = a;
            images[i].color = col;
        }
    }
}
