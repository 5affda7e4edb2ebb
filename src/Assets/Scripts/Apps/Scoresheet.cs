/*
 * Runs a two-player scoresheet screen. It holds a column of numbered rows, each with a left and a
 * right move box of rack, move, score and total inputs, plus a grid that tracks the tiles of an
 * English tile bag. StartCall relies on the GUI objects and input fields that AssignObjects binds
 * by name and child rect index. It measures the prefabs, builds the lists, wires the buttons and
 * lays out the tile tracker, and StartupCall then lays out the rows. AddRow and DeleteRow change
 * NUMBER_ROWS and the parallel row lists, then call SyncRows, which repositions everything.
 * Deleted rows are cleared, hidden and pooled for reuse instead of being destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scoresheet : App
{
    GUIObject leftPlayer;
    GUIObject rightPlayer;

    GUIObject leftNameBox;
    GUIObject rightNameBox;

    GUIObject leftFinalBox;
    GUIObject rightFinalBox;

    GUIObject deleteRowButton;
    GUIObject settingsButton;
    GUIObject nestButton;
    GUIObject clearButton;
    GUIObject judgeButton;
    GUIObject switchButton;

    GUIObject tileTracker;
    GUIObject tilePrefab;

    GUIObject infoBox;
    GUIObject notesBox;

    /// <summary>
    /// These input fields are not separate scene objects; AssignObjects pulls each one from a
    /// numbered child rect of its named box.
    /// </summary>
    TMPro.TMP_InputField leftNameInput, rightNameInput;
    TMPro.TMP_InputField leftFinalExtra, leftFinalPenalty, leftFinalTotal;
    TMPro.TMP_InputField rightFinalExtra, rightFinalPenalty, rightFinalTotal;
    TMPro.TMP_InputField tourneyInput, roundInput, dateInput;
    TMPro.TMP_InputField notesInput;

    GUIObject moveBoxPrefab;
    /// <summary>
    /// moveBoxAddLeft comes from the scene, while moveBoxAddRight is a copy made in StartCall under
    /// the right column.
    /// </summary>
    GUIObject moveBoxAddLeft;
    GUIObject moveBoxAddRight;
    
    //Number boxes
    GUIObject numberBoxPrefab;
    GUIObject numberBoxAdd;

    //Row data
    List<ScoresheetRowBox> leftRows;
    List<ScoresheetRowBox> rightRows;

    /// <summary>
    /// DeleteRow pushes two move boxes here and one number box into numberBoxPool for each deleted
    /// row, so this pool always holds twice as many entries as numberBoxPool.
    /// </summary>
    List<ScoresheetRowBox> moveBoxPool;
    List<GUIObject> numberBoxes;
    List<GUIObject> numberBoxPool;

    List<GUIObject> tiles;

    //Move box height
    float moveBoxHeight;

    //This is the scroll view that contains all the boxes
    GUIObject combinedScroll;
    RectTransform combinedScrollContent;
    RectTransform leftBoxesParent;
    RectTransform rightBoxesParent;
    RectTransform numberBoxesParent;

    /// <summary>
    /// Starts at 20 in StartCall and changes by one in AddRow and DeleteRow.
    /// </summary>
    int NUMBER_ROWS; //currently displayed rows
    Tilebag tilebag;

    /// <summary>
    /// Number of whole tiles that fit across the tracker. For example, a 300-wide tracker with
    /// 40-wide tiles gives 7, because FloorToInt drops the partial column.
    /// </summary>
    int TILE_TRACKER_COLUMNS;
    Vector2 tileSize, tileTrackerSize;

    /// <summary>
    /// Whether the delete buttons on the number boxes are showing; SyncRows applies it to number
    /// boxes taken back from the pool.
    /// </summary>
    bool deletionActive;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);
        tilebag = Utility.EnglishTilebag();

        //Measure prefabs
        moveBoxHeight = moveBoxPrefab.rects[0].sizeDelta.y;
        moveBoxPrefab.Active(false);

        numberBoxPrefab.Active(false);

        //Instantiate new move box add button
        GameObject instance = GameObject.Instantiate(moveBoxAddLeft.gameObject, rightBoxesParent);
        moveBoxAddRight = instance.GetComponent<GUIObject>();

        tileSize = tilePrefab.rects[0].sizeDelta;
        TILE_TRACKER_COLUMNS = Mathf.FloorToInt(tileTracker.rects[0].rect.size.x / tileSize.x);

        tilePrefab.Active(false);

        NUMBER_ROWS = 20;
        leftRows = new List<ScoresheetRowBox>();
        rightRows = new List<ScoresheetRowBox>();

        numberBoxes = new List<GUIObject>();

        moveBoxPool = new List<ScoresheetRowBox>();
        numberBoxPool = new List<GUIObject>();

        tiles = new List<GUIObject>();

        clearButton.buttons[0].onClick.AddListener(() => { ClearScoresheet(); });

        judgeButton.buttons[0].onClick.AddListener(() => { wordCrow.OpenApp(WordCrow.WORD_JUDGE, false, true); });

        deleteRowButton.buttons[0].onClick.AddListener(() => { ToggleDeletion(); });

        nestButton.buttons[0].onClick.AddListener(() => { wordCrow.OpenApp(WordCrow.CROWS_NEST, true, false); });

        // All three add buttons add one row to both sides at once.
        numberBoxAdd.buttons[0].onClick.AddListener(() => { AddRow(); });
        moveBoxAddLeft.buttons[0].onClick.AddListener(() => { AddRow(); });
        moveBoxAddRight.buttons[0].onClick.AddListener(() => { AddRow(); });

        SyncTileTracker();

        //If the resizer is active, assume we're in vertical mode and only show the left scoresheet by default
        if(verticalResizer.gameObject.activeSelf)
        {
            rightPlayer.Active(false);
            rightBoxesParent.gameObject.SetActive(false);
        }
    }

    public override void StartupCall()
    {
        base.StartupCall();

        //Delayed sync rows since the move scroll view needs to update first
        //and we need the correct size to build proper
        SyncRows();
    }

    public void ClearScoresheet()
    {
        // Only text is emptied and the rows stay. The loop relies on the lists holding NUMBER_ROWS
        // entries, which SyncRows guarantees.
        for(int i = 0; i < NUMBER_ROWS; i ++)
        {
            leftRows[i].Clear();
            rightRows[i].Clear();
        }

        // Resets every tile to unselected at full text alpha.
        SyncTileTracker();

        leftNameInput.text = ""; rightNameInput.text = "";
        leftFinalExtra.text = ""; leftFinalPenalty.text = ""; leftFinalTotal.text = "";
        rightFinalExtra.text = ""; rightFinalPenalty.text = ""; rightFinalTotal.text = "";

        tourneyInput.text = "";
        dateInput.text = "";
        roundInput.text = "";
        notesInput.text = "";
    }

    public void AddRow()
    {
        // Adding a row leaves delete mode first, so pooled and new rows come back without visible
        // delete buttons.
        DeletionActive(false);
        NUMBER_ROWS++;
        SyncRows();
    }

    public void SyncTileTracker()
    {
        // ind counts physical tiles across all letters, so a letter with an amount of 9 yields 9
        // consecutive tiles.
        int i, j, ind = 0;
        for(i = 0; i < tilebag.tiles.Count; i ++)
        {
            TileInfo t = tilebag.tiles[i];
            for(j = 0; j < t.amount; j ++)
            {
                GameObject tileObj;
                GUIObject tile;

                //Instantiate new
                if(ind >= tiles.Count)
                {
                    tileObj = GameObject.Instantiate<GameObject>(tilePrefab.gameObject, tileTracker.rects[1]);
                    tile = tileObj.GetComponent<GUIObject>();

                    // The listener captures a per-tile copy rather than ind, which keeps changing
                    // as the loop runs.
                    int tileind = ind;
                    tile.buttons[0].onClick.AddListener(() => { TileClicked(tileind); });
                    tiles.Add(tile);
                }
                //Reuse old
                else
                {
                    tile = tiles[ind];
                    tileObj = tile.gameObject;
                }

                tileObj.SetActive(true);

                tile.index = ind;
                tile.SetTextAlpha(1);
                tile.selected = false;

                //This covers the 2 letter digraphs
                tile.texts[0].SetText(t.letters);

                // Fills row by row, with negative y going down. With 7 columns, tile 9 lands in
                // column 2 of row 1 at (2 * width, -height).
                tile.rects[0].anchoredPosition = new Vector2(ind % TILE_TRACKER_COLUMNS * tileSize.x, -(ind / TILE_TRACKER_COLUMNS) * tileSize.y);

                ind++;
            }
        }

        // Extra tiles from a larger earlier layout are hidden rather than destroyed.
        for(i = ind; i < tiles.Count; i ++)
        {
            tiles[i].Active(false);
        }
    }

    /// <summary>
    /// Toggles a tile's crossed-off state by dimming its text to 0.25 alpha when it is selected; no
    /// other state changes.
    /// </summary>
    public void TileClicked(int ind)
    {
        GUIObject tile = tiles[ind];

        if (tile.selected)
        {
            tile.selected = false;
            tile.SetTextAlpha(1);
        }
        else
        {
            tile.selected = true;
            tile.SetTextAlpha(.25f);
        }
    }

    /// <summary>
    /// Serves as the single layout pass. It makes sure rows 0 to NUMBER_ROWS-1 exist, then
    /// renumbers and repositions every row, the add buttons and the scroll content height. It does
    /// not remove rows; DeleteRow does that before calling it.
    /// </summary>
    public void SyncRows()
    {
        int i;

        GameObject leftObject;
        GameObject rightObject;
        GameObject numberObject;

        GUIObject leftBox;
        GUIObject rightBox;
        GUIObject numberBox;

        ScoresheetRowBox leftRow;
        ScoresheetRowBox rightRow;

        //Basically a vertical layout group, but it breaks when I use it so I placed all the moveboxes manually
        float curPosition;

        int moveBoxPoolSize;
        //Add or remove rows to match NUMBER_ROWS.
        for(i = 0; i < NUMBER_ROWS; i ++)
        {
            //Reuse
            if(i < leftRows.Count)
            {
                leftRow = leftRows[i];
                rightRow = rightRows[i];
                numberBox = numberBoxes[i];

                leftBox = leftRow.box;
                rightBox = rightRow.box;

                leftObject = leftBox.gameObject;
                rightObject = rightBox.gameObject;
                numberObject = numberBox.gameObject;
            }
            //Make new
            else
            {
                //Use pooled GUIObjects instead of uninstantiating
                moveBoxPoolSize = numberBoxPool.Count;
                // Only numberBoxPool is checked. DeleteRow always pools one number box with two
                // move boxes, so two move boxes can be popped from the end of moveBoxPool here.
                if(moveBoxPoolSize > 0)
                {
                    numberBox = numberBoxPool[moveBoxPoolSize - 1];
                    numberBoxPool.RemoveAt(moveBoxPoolSize - 1);

                    moveBoxPoolSize = moveBoxPool.Count;
                    leftRow = moveBoxPool[moveBoxPoolSize - 1];
                    moveBoxPool.RemoveAt(moveBoxPoolSize - 1);
                    moveBoxPoolSize--;

                    rightRow = moveBoxPool[moveBoxPoolSize - 1];
                    moveBoxPool.RemoveAt(moveBoxPoolSize - 1);

                    leftBox = leftRow.box;
                    rightBox = rightRow.box;

                    leftObject = leftBox.gameObject;
                    rightObject = rightBox.gameObject;
                    numberObject = numberBox.gameObject;

                    // The delete button is matched to the current mode.
                    numberBox.buttons[0].gameObject.SetActive(deletionActive);
                }
                else
                {
                    leftObject = GameObject.Instantiate<GameObject>(moveBoxPrefab.gameObject, leftBoxesParent);
                    rightObject = GameObject.Instantiate<GameObject>(moveBoxPrefab.gameObject, rightBoxesParent);
                    numberObject = GameObject.Instantiate<GameObject>(numberBoxPrefab.gameObject, numberBoxesParent);

                    leftBox = leftObject.GetComponent<GUIObject>();
                    rightBox = rightObject.GetComponent<GUIObject>();

                    numberBox = numberObject.GetComponent<GUIObject>();

                    leftRow = new ScoresheetRowBox(leftBox, i);
                    rightRow = new ScoresheetRowBox(rightBox, i);

                    GUIObject temp = numberBox;
                    // temp pins this number box. At click time DeleteRow reads its index, which
                    // SyncRows keeps current after rows shift.
                    numberBox.buttons[0].onClick.AddListener(() => { DeleteRow(temp); });
                    numberBox.buttons[0].gameObject.SetActive(false);
                }

                numberBoxes.Add(numberBox);

                leftRows.Add(leftRow);
                rightRows.Add(rightRow);
            }

            //Enable objects
            leftObject.SetActive(true);
            numberObject.SetActive(true);
            rightObject.SetActive(true);

            //Set indices
            numberBox.index = i;
            leftRow.index = i;
            rightRow.index = i;

            // Labels are 1-based while indices are 0-based.
            numberBox.texts[0].SetText((i + 1).ToString());

            //Update positions
            curPosition = -i * moveBoxHeight;
            leftBox.rects[0].anchoredPosition = new Vector2(0, curPosition);
            rightBox.rects[0].anchoredPosition = new Vector2(0, curPosition);

            numberBox.rects[0].anchoredPosition = new Vector2(0, curPosition);
        }

        //Update add box positions
        curPosition = -NUMBER_ROWS * moveBoxHeight;
        moveBoxAddLeft.rects[0].anchoredPosition = new Vector2(0, curPosition);
        moveBoxAddRight.rects[0].anchoredPosition = new Vector2(0, curPosition);
        numberBoxAdd.rects[0].anchoredPosition = new Vector2(0, curPosition);

        //Resize content Y
        Vector2 delta = combinedScrollContent.sizeDelta;
        //Plus one is for the add buttons
        delta.y = (1 + NUMBER_ROWS) * moveBoxHeight;
        combinedScrollContent.sizeDelta = delta;
    }

    public void ToggleDeletion()
    {
        DeletionActive(!deletionActive);
    }

    /// <summary>
    /// Shows or hides the delete button on every current number box and relabels the main delete
    /// button.
    /// </summary>
    public void DeletionActive(bool b)
    {
        deletionActive = b;

        //Just toggle on/off the button and don't clear text
        for (int i = 0; i < numberBoxes.Count; i++)
        {
            numberBoxes[i].buttons[0].gameObject.SetActive(b);
        }

        //Change the text to let the user know what's happening
        if (b)
        {
            //Turning on, button becomes a cancel
            deleteRowButton.texts[0].SetText("Cancel");
        }
        else
        {
            //Turning off, button becomes a delete
            deleteRowButton.texts[0].SetText("Delete\nRow");
        }
    }

    public void DeleteRow(GUIObject row)
    {
        DeleteRow(row.index);
    }

    /// <summary>
    /// Removes entry ind from all three parallel lists. It clears the inputs, hides and pools the
    /// objects, then decrements NUMBER_ROWS and calls SyncRows so the rows below shift up.
    /// </summary>
    public void DeleteRow(int ind)
    {
        GUIObject numberBox = numberBoxes[ind];
        numberBox.Active(false);
        numberBoxes.RemoveAt(ind);
        numberBoxPool.Add(numberBox);

        ScoresheetRowBox leftBox = leftRows[ind];
        leftBox.Clear();
        moveBoxPool.Add(leftBox);
        leftBox.box.Active(false);
        leftRows.RemoveAt(ind);

        ScoresheetRowBox rightBox = rightRows[ind];
        rightBox.Clear();
        moveBoxPool.Add(rightBox);
        rightBox.box.Active(false);
        rightRows.RemoveAt(ind);

        NUMBER_ROWS--;

        SyncRows();
    }

    /// <summary>
    /// Binds fields by matching each object's GameObject name; names that match no case are
    /// ignored. Input fields come from fixed child rect indices starting at 1.
    /// </summary>
    public override void AssignObjects()
    {
        GUIObject o = null;
        for (int i = 0; i < objects.Count; i++)
        {
            o = objects[i];
            switch (o.name)
            {
                case "LeftPlayer":
                    leftPlayer = o;
                    break;
                case "RightPlayer":
                    rightPlayer = o;
                    break;

                case "LeftName":
                    leftNameBox = o;
                    leftNameInput = leftNameBox.rects[1].GetComponent<TMPro.TMP_InputField>();
                    break;
                case "RightName":
                    rightNameBox = o;
                    rightNameInput = rightNameBox.rects[1].GetComponent<TMPro.TMP_InputField>();
                    break;

                case "LeftFinal":
                    leftFinalBox = o;
                    leftFinalExtra = leftFinalBox.rects[1].GetComponent<TMPro.TMP_InputField>();
                    leftFinalPenalty = leftFinalBox.rects[2].GetComponent<TMPro.TMP_InputField>();
                    leftFinalTotal = leftFinalBox.rects[3].GetComponent<TMPro.TMP_InputField>();
                    break;
                case "RightFinal":
                    rightFinalBox = o;
                    rightFinalExtra = rightFinalBox.rects[1].GetComponent<TMPro.TMP_InputField>();
                    rightFinalPenalty = rightFinalBox.rects[2].GetComponent<TMPro.TMP_InputField>();
                    rightFinalTotal = rightFinalBox.rects[3].GetComponent<TMPro.TMP_InputField>();
                    break;

                case "DeleteRowButton":
                    deleteRowButton = o;
                    break;

                // The child rects are ordered as content, then the left, number and right columns.
                case "CombinedScroll":
                    combinedScroll = o;
                    combinedScrollContent = combinedScroll.rects[1];
                    leftBoxesParent = combinedScroll.rects[2];
                    numberBoxesParent = combinedScroll.rects[3];
                    rightBoxesParent = combinedScroll.rects[4];
                    break;

                case "MoveBox":
                    moveBoxPrefab = o;
                    break;
                case "MoveBoxAdd":
                    moveBoxAddLeft = o;
                    break;
                case "NumberBox":
                    numberBoxPrefab = o;
                    break;
                case "NumberBoxAdd":
                    numberBoxAdd = o;
                    break;

                case "TileTracker":
                    tileTracker = o;
                    break;

                case "InfoBox":
                    infoBox = o;
                    tourneyInput = infoBox.rects[1].GetComponent<TMPro.TMP_InputField>();
                    dateInput = infoBox.rects[2].GetComponent<TMPro.TMP_InputField>();
                    roundInput = infoBox.rects[3].GetComponent<TMPro.TMP_InputField>();
                    break;

                case "Notes":
                    notesBox = o;
                    notesInput = notesBox.rects[1].GetComponent<TMPro.TMP_InputField>();
                    break;

                case "TilePrefab":
                    tilePrefab = o;
                    break;

                case "SettingsButton":
                    settingsButton = o;
                    break;
                case "ClearButton":
                    clearButton = o;
                    break;
                case "JudgeButton":
                    judgeButton = o;
                    break;
                case "NestButton":
                    nestButton = o;
                    break;
                case "SwitchButton":
                    switchButton = o;
                    // This button is wired here rather than in StartCall, since its field is only
                    // known once the name matches.
                    switchButton.buttons[0].onClick.AddListener(() => { SwitchScoresheets(); });
                    break;
            }
        }
    }

    /// <summary>
    /// Flips each side's visibility independently, so it swaps the two sheets only when exactly one
    /// is visible, which is how StartCall leaves them in vertical mode.
    /// </summary>
    public void SwitchScoresheets()
    {
        leftPlayer.Active(!leftPlayer.gameObject.activeSelf);
        rightPlayer.Active(!rightPlayer.gameObject.activeSelf);

        bool b = leftBoxesParent.gameObject.activeSelf;
        leftBoxesParent.gameObject.SetActive(!b);
        b = rightBoxesParent.gameObject.activeSelf;
        rightBoxesParent.gameObject.SetActive(!b);
    }
}

/// <summary>
/// Wraps one move box GUI object and its four input fields; index records its current row and is
/// rewritten by SyncRows.
/// </summary>
public class ScoresheetRowBox
{
    public TMPro.TMP_InputField rackInput;
    public TMPro.TMP_InputField moveInput;
    public TMPro.TMP_InputField scoreInput;
    public TMPro.TMP_InputField totalInput;

    public int index;

    public GUIObject box;

    public ScoresheetRowBox()
    {

    }

    /// <summary>
    /// The inputs are read from the box's child rects 1 to 4, in the order rack, move, score and
    /// total.
    /// </summary>
    public ScoresheetRowBox(GUIObject b, int ind)
    {
        box = b;
        index = ind;

        rackInput = b.rects[1].GetComponent<TMPro.TMP_InputField>();
        moveInput = b.rects[2].GetComponent<TMPro.TMP_InputField>();
        scoreInput = b.rects[3].GetComponent<TMPro.TMP_InputField>();
        totalInput = b.rects[4].GetComponent<TMPro.TMP_InputField>();
    }

    //Clear all inputfield text in box
    public void Clear()
    {
        // Only the text is emptied; the box's active state and index stay as they are.
        rackInput.text = "";
        moveInput.text = "";
        scoreInput.text = "";
        totalInput.text = "";
    }
}
