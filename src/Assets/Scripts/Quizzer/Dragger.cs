/*
 * Moves tiles with the mouse between racks and board squares. DragTile and BoardSquare events
 * reach TileDown and SquareEnter through the App. TileDown picks a tile up; Update then moves it
 * with the mouse each frame and, on release, drops it on an empty square under the pointer or puts
 * it back where it came from. placedTiles collects the tiles dropped on squares.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Dragger : MonoBehaviour
{
    App app;

    /// <summary>
    /// Which player's tiles may be picked up: player 1 when true, player 2 when false.
    /// </summary>
    [HideInInspector] public bool player1Turn;
    [HideInInspector] public bool tileInteraction;

    [HideInInspector] public RectTransform resizer, dragParent, board, p1Rack, p2Rack, tileBag;
    [HideInInspector] public DragTile dragging, tileMouseover;
    [HideInInspector] public BoardSquare squareMouseover;

    [HideInInspector] public Transform dragPrevParent;
    [HideInInspector] public Vector2 tileSize, squareSize, rackTileSize, dragTileSize;
    [HideInInspector] public Vector2 dragPrevSize, dragPrevPosition;

    /// <summary>
    /// Tiles dropped on the board, each listed once however often it is moved.
    /// </summary>
    [HideInInspector] public List<DragTile> placedTiles;

    public void StartCall(App a)
    {
        app = a;
        placedTiles = new List<DragTile>();
    }

    public void TileDown(DragTile tile)
    {
        if (tileInteraction)
        {
            // A tile is picked up only when interaction is on, it belongs to the player whose turn
            // it is, it sits on a rack or a square, it isn't glued and no other tile is being
            // dragged.
            if (tile.player == 1 && player1Turn ||
                tile.player == 2 && !player1Turn)
            {
                if (tile.rack != null ||
                    tile.square != null)
                {
                    if (!tile.glued && dragging == null)
                    {
                        dragging = tile;
                        // Turning off raycastTarget lets pointer events pass through the held
                        // tile, so the squares beneath still get enter events while it moves.
                        dragging.image.raycastTarget = false;
                        // Size, position and parent are saved so that a failed drop can restore
                        // the tile exactly.
                        dragPrevSize = tile.rect.sizeDelta;
                        dragPrevPosition = tile.rect.anchoredPosition;
                        dragPrevParent = tile.rect.parent;
                        // Reparenting under dragParent with the world position kept lifts the tile
                        // out of its rack or square before it is resized.
                        dragging.rect.SetParent(dragParent, true);
                        dragging.rect.sizeDelta = dragTileSize;
                    }
                }
            }
        }
    }

    public void SquareEnter(BoardSquare sq)
    {
        squareMouseover = sq;
        Debug.Log(squareMouseover.x.ToString() + "," + squareMouseover.y.ToString());
    }

    public void TileEnter(DragTile tile)
    {
        if (dragging != null)
        {
            tileMouseover = tile;
        }
    }

    private void Update()
    {
        if (dragging != null)
        {
            Vector2 mousePos = Input.mousePosition;
            // Offset by half the drag size: with a 60 by 60 drag tile and the mouse at (400, 300),
            // the position is (370, 270).
            dragging.rect.anchoredPosition = mousePos - dragTileSize / 2;
            if (Input.GetMouseButtonUp(0))
            {
                bool canplace = false;
                if (squareMouseover != null)
                {
                    // mouseOver confirms the pointer is still over the last square entered, since
                    // squareMouseover is not cleared when the pointer leaves that square.
                    if (squareMouseover.mouseOver &&
                        squareMouseover.tile == null)
                    {
                        // put in square
                        if (dragging.square != null)
                        {
                            // A tile moving from one square to another frees the old square first.
                            dragging.square.tile = null;
                            dragging.square = null;
                        }
                        dragging.rect.SetParent(squareMouseover.rect, false);
                        dragging.rect.sizeDelta = tileSize;
                        dragging.rect.anchoredPosition = Vector2.zero;
                        if (!placedTiles.Contains(dragging))
                        {
                            placedTiles.Add(dragging);
                        }
                        canplace = true;
                        squareMouseover.tile = dragging;
                        dragging.square = squareMouseover;
                    }
                    // Cleared after every release, so the next drop needs a fresh enter event.
                    squareMouseover = null;
                }
                if (!canplace)
                {
                    // return to original position
                    dragging.rect.sizeDelta = dragPrevSize;
                    dragging.rect.SetParent(dragPrevParent, false);
                    dragging.rect.anchoredPosition = dragPrevPosition;
                }
                // The tile can be hit again and the drag ends, so TileDown can accept a new tile.
                dragging.image.raycastTarget = true;
                dragging = null;
            }
        }
    }

}
