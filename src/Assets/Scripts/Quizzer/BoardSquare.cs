/*
 * A board cell that reports pointer presses and entries to its App and remembers whether the
 * pointer is over it; Dragger checks this before dropping a tile here.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoardSquare : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    App app;
    public RectTransform rect;
    public Image image, icon, highlight;
    [HideInInspector] public BoardSquareInfo info;
    [HideInInspector] public bool mouseOver;
    [HideInInspector] public int index;
    /// <summary>
    /// Grid coordinates, set only by the three-argument StartCall.
    /// </summary>
    [HideInInspector] public int x, y;
    public TextMeshProUGUI text;
    /// <summary>
    /// The tile on this square, or null; Dragger sets and clears it.
    /// </summary>
    [HideInInspector] public DragTile tile;

    public void StartCall(App a)
    {
        app = a;
    }

    public void StartCall(App a, int xind, int yind)
    {
        app = a;
        x = xind;
        y = yind;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Events are ignored until StartCall supplies an App.
        if (app != null)
        {
            app.SquareDown(this);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;
        if (app != null)
        {
            app.SquareEnter(this);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving only clears the flag; the App is not told.
        mouseOver = false;
    }

}
