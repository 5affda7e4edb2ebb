/*
 * Base behaviour for each screen of the app. StartCall must run first: it stores the WordCrow
 * controller and picks a landscape or portrait layout root from the screen shape. It then gathers
 * every GUIObject under that root into objects and calls AssignObjects, so subclasses can pick out
 * their widgets by name. Subclasses override the empty input hooks, and popup and progress
 * requests pass through to WordCrow.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class App : MonoBehaviour {

    public RectTransform horizontalResizer;
    public RectTransform verticalResizer;
    public GameObject[] activateOnStart;

    /// <summary>
    /// The RectTransform of this screen and the parent it started under; ReturnToLayer puts it back
    /// there.
    /// </summary>
    protected RectTransform mainRect;
    protected Transform initialLayer;
    /// <summary>
    /// Filled in StartCall from the active layout root only.
    /// </summary>
    protected List<GUIObject> objects;

    protected WordCrow wordCrow;

    protected RectTransform resizer;

    public virtual void StartCall(WordCrow wc) {
        wordCrow = wc;
        objects = new List<GUIObject>();
        mainRect = GetComponent<RectTransform>();
        initialLayer = mainRect.parent;

        for (int i = 0; i < activateOnStart.Length; i++) {
            activateOnStart[i].SetActive(true);
        }

        // Equal width and height counts as portrait and takes the vertical layout.
        if (Screen.width > Screen.height) {
            horizontalResizer.gameObject.SetActive(true);
            verticalResizer.gameObject.SetActive(false);
            objects.AddRange(horizontalResizer.GetComponentsInChildren<GUIObject>());
            resizer = horizontalResizer;
        } else {
            horizontalResizer.gameObject.SetActive(false);
            verticalResizer.gameObject.SetActive(true);
            objects.AddRange(verticalResizer.GetComponentsInChildren<GUIObject>());
            resizer = verticalResizer;
        }
        Utility.ResizeBG(resizer, true);
        // Runs last, so overrides see a filled objects list and an assigned resizer.
        AssignObjects();
    }

    public void ReturnToLayer() {
        mainRect.SetParent(initialLayer);
        // Zeroing the anchored position after reparenting places the screen at its anchors in the
        // new parent.
        mainRect.anchoredPosition = Vector2.zero;
    }

    public void MoveToLayer(Transform layer) {
        mainRect.SetParent(layer);
        mainRect.anchoredPosition = Vector2.zero;
    }

    public virtual void StartupCall() {
        gameObject.SetActive(true);
    }

    public virtual void ShutdownCall() {
        gameObject.SetActive(false);
        // Reparenting on shutdown means the next open starts from the original layer.
        ReturnToLayer();
    }

    public void Active(bool b) {
        gameObject.SetActive(b);
    }

    public virtual void Back() { }
    public virtual void ButtonClicked(int ind) { }
    /// <summary>
    /// The base version forwards to the index-only overload only when code is empty; otherwise it
    /// does nothing.
    /// </summary>
    public virtual void ButtonClicked(int ind, string code) { if (code.Length <= 0) { ButtonClicked(ind); } }
    public virtual void ButtonClicked(string str) { }
    public virtual void TileDown(DragTile tile) { }
    public virtual void TileEnter(DragTile tile) { }
    public virtual void SquareDown(BoardSquare sq) { }
    public virtual void SquareEnter(BoardSquare sq) { }
    public virtual void AssignObjects() { }

    public virtual void SummonPopup(string text) {
        wordCrow.SummonPopup(text);
    }

    public virtual void UpdateProgressDialog(string statusText, float perc, string title = "Generating Database...") {
        wordCrow.UpdateProgressDialog(statusText, perc, title);
    }

    public virtual void RemoveDBProgress() {
        wordCrow.RemoveDBProgress();
    }

}
