/*
 * A letter tile that shows a letter and an optional score, can be faded, and passes pointer
 * presses and entries to its App, which starts and tracks drags. Dragger reads its player, rack,
 * square and glued fields to decide whether the tile may be picked up and where it sits.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragTile : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    App app;
    public RectTransform rect;
    public Image image;
    public TextMeshProUGUI letterText, numberText;
    [HideInInspector] public bool mouseOver, glued, selected;
    [HideInInspector] public string letter, code;
    [HideInInspector] public int score, index, player;
    [HideInInspector] public BoardSquare square;
    [HideInInspector] public RectTransform rack;

    public void StartCall(App a)
    {
        app = a;
    }

    public void Set(string l, int sc)
    {
        letter = l;
        score = sc;
        letterText.SetText(letter);
        // A negative score hides the number, so a score of -1 shows only the letter.
        if (sc >= 0)
            numberText.SetText(score.ToString());
        else
            numberText.SetText("");
    }

    public void Set(char l, int sc)
    {
        letter = l.ToString();
        score = sc;
        letterText.SetText(letter);
        if (sc >= 0)
            numberText.SetText(score.ToString());
        else
            numberText.SetText("");
    }

    /// <summary>
    /// Letter-only overloads store -1 as the score, which keeps the number hidden.
    /// </summary>
    public void Set(string l)
    {
        letter = l;
        score = -1;
        letterText.SetText(letter);
        numberText.SetText("");
    }

    public void Set(char l)
    {
        letter = l.ToString();
        score = -1;
        letterText.SetText(letter);
        numberText.SetText("");
    }

    /// <summary>
    /// Changes only the alpha of the background and both texts and keeps their RGB. Color is a
    /// struct, so each one is read, changed and assigned back.
    /// </summary>
    public void SetAlpha(float a)
    {
        Color alph = image.color;
        alph.a = a;
        image.color = alph;
        alph = letterText.color;
        alph.a = a;
        letterText.color = alph;
        alph = numberText.color;
        alph.a = a;
        numberText.color = alph;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (app != null)
        {
            app.TileDown(this);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;
        if (app != null)
        {
            app.TileEnter(this);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
    }
}
