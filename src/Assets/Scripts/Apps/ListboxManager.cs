/*
 * Manages word lists saved as text files under the app's persistent data folder. It shows them as
 * clickable bars and lets the user save a word list as a new or overwritten file, add words to a
 * list, rename, delete, open or quiz on one, and edit its settings and rank thresholds. StartCall
 * builds the rank input bars and scans the folder, registering each file as an unloaded Listbox; a
 * file's contents are read by LoadListboxCRT only when an action first needs them. The listboxes
 * and listboxNames lists are kept in step, and each Listbox's listboxIndex records its position in
 * them, which SyncListboxes renumbers after every change. Long file work runs as coroutines that
 * yield between steps while a progress dialog is updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;


public class ListboxManager : App
{

    private GUIObject mainHeader;
    
    //Buttons that, when clicked, perform certain actions outside of selecting their index
    private GUIObject buttonParent;
    /// <summary>
    /// Holds the buttons that act on a selected bar; it is shown only while barSelected is 0 or
    /// more.
    /// </summary>
    private GameObject selectionButtons;
    /// <summary>
    /// Shown only when the app is opened with a word list to save, see
    /// StartupCall(List&lt;Word&gt;).
    /// </summary>
    private GameObject saveButtons;
    /// <summary>
    /// Shared name field for new saves and renames; selecting a bar copies that listbox's name into
    /// it.
    /// </summary>
    private TMP_InputField saveFileInput;
    /// <summary>
    /// Besides showing messages, its text acts as the overwrite confirmation state read by
    /// SaveListbox.
    /// </summary>
    private TextMeshProUGUI warningText;
    
    //Local data
    private List<string> listboxNames;
    /// <summary>
    /// Parallel to listboxNames: index i in both refers to the same listbox, and RemoveListbox
    /// removes from both at the same index.
    /// </summary>
    private List<Listbox> listboxes;
    private List<GUIObject> listboxBars;
    /// <summary>
    /// Words handed in by StartupCall; null when the app was opened only to browse.
    /// </summary>
    private List<Word> activeWordList;
    /// <summary>
    /// Follows the selected bar: ListBarClicked and SyncListboxes set it from
    /// listboxes[barSelected], or to null when nothing is selected.
    /// </summary>
    private Listbox activeListbox;
    /// <summary>
    /// Index into listboxes and listboxBars, or -1 when no bar is selected.
    /// </summary>
    private int barSelected;
    
    //Buttons to quick select an option from the buttonParent list, with a 'Add' button also used to just go back
    private GameObject addButton;

    [Header("Listbox View")]
    private GUIObject listboxParent;
    private GUIObject listboxView;
    private GUIObject listboxBar;
    /// <summary>
    /// Vertical step between bars; bar i sits at y = -listboxBarHeight * i.
    /// </summary>
    private float listboxBarHeight;


    [Header("Settings View")]
    private GUIObject settingsParent;

    private GUIObject correctHeader;
    private GUIObject wrongHeader;
    private GUIObject scoreHeader;
    private GUIObject scoreZeroHeader;
    private GUIObject rankHeader;
    private GUIObject resetHeader;

    private GUIObject rankBarPrefab;
    private GUIObject resetNoyesButton;
    /// <summary>
    /// Width and height of one rank bar, taken from the prefab and used as the grid cell size.
    /// </summary>
    private Vector2 rankBarSize;
    private GUIObject[] rankBars;
    private TMP_InputField[] rankBarInputs;
    /// <summary>
    /// Recomputed in StartCall from the header width, so this starting value is replaced there.
    /// </summary>
    private int RANK_BARS_COLUMNS = 2;

    private int NUM_RANKS;
    private int NUM_SETTINGS;


    private TMP_InputField correct_correct;
    private TMP_InputField correct_rank;
    private TMP_InputField wrong_wrong;
    private TMP_InputField wrong_rank;
    private TMP_InputField score_hour;
    private TMP_InputField score_score;
    private TMP_InputField scorezero_rank;

    /// <summary>
    /// Filled by AssignObjects in the order the header objects are met; CheckInputs relies on
    /// settingsOut[i] lining up with settingsInputs[i].
    /// </summary>
    private List<TMP_InputField> settingsInputs;

    private GUIObject settingsBackButton;
    private GUIObject settingsSaveButton;
    private TextMeshProUGUI settingsWarning;

    private static Color BAR_SELECTED_COLOR = new Color(0.6f, 1f, 0.6f);
    private static Color BAR_IDLE_COLOR = new Color(0.8f, 0.8f, 0.8f);


    //Stuff for beginning to open an app
    public override void StartCall(WordCrow wc)
    {
        // AssignObjects appends to this list, so it must exist before any object assignment runs;
        // NUM_SETTINGS below counts what was appended.
        settingsInputs = new List<TMP_InputField>();
        base.StartCall(wc);

        listboxes = new List<Listbox>();
        listboxNames = new List<string>();
        listboxBars = new List<GUIObject>();

        warningText.SetText("");

        barSelected = -1;
        activeListbox = null;

        selectionButtons.SetActive(false);
        saveButtons.SetActive(false);


        //Assigning the rank bars and their inputs and such

        NUM_RANKS = Listbox.NUM_RANKS;
        // Counts the inputs registered by AssignObjects; with all four settings headers found this
        // is 7.
        NUM_SETTINGS = settingsInputs.Count;

        rankBars = new GUIObject[NUM_RANKS];
        rankBarInputs = new TMP_InputField[NUM_RANKS];

        // The template is measured and then hidden; only the clones made below are shown.
        rankBarSize = rankBarPrefab.rects[0].sizeDelta;
        rankBarPrefab.Active(false);

        // Number of bars that fit side by side in the header; for example a 400-wide header with
        // 200-wide bars gives 2 columns.
        RANK_BARS_COLUMNS = Mathf.RoundToInt(rankHeader.rects[0].sizeDelta.x / rankBarSize.x);

        for (int i = 0; i < NUM_RANKS; i++)
        {
            var rankBarGameObj = Instantiate(rankBarPrefab.gameObject, rankHeader.rects[0]);
            var rankBar = rankBarGameObj.GetComponent<GUIObject>();
            rankBarGameObj.SetActive(true);
            rankBars[i] = rankBar;
            rankBarInputs[i] = rankBar.rects[1].GetComponent<TMP_InputField>();

            // Lays bars out row by row: with 2 columns, bar i=3 lands at column 3%2=1 and row
            // 3/2=1, so at (width, -height).
            rankBars[i].rects[0].anchoredPosition = new Vector2(rankBarSize.x * (i % RANK_BARS_COLUMNS), -rankBarSize.y * (i / RANK_BARS_COLUMNS));
            rankBars[i].texts[0].SetText("Rank " + (i+1) + " : Entry Score = ");
        }
        // The last rank's label gets a "+" because it covers every rank from that one upward.
        int lastRank = NUM_RANKS - 1;
        rankBars[lastRank].texts[0].SetText("Rank " + (lastRank+1) + "+ : Entry Score = ");





        // Runs last, after the rank bars exist, to fill listboxes from the files on disk.
        LoadListboxes();
    }

    /// <summary>
    /// Opening without a word list hides the save and Add buttons.
    /// </summary>
    public override void StartupCall()
    {
        StartupCall(null);
    }
    //Shutting down a settings menu 
    public override void ShutdownCall()
    {
        base.ShutdownCall();
    }


    /// <summary>
    /// A non-null list means words are waiting to be saved or added, so the save row and Add button
    /// are shown; either way the list view opens with no bar selected.
    /// </summary>
    public void StartupCall(List<Word> list)
    {
        base.StartupCall();
        warningText.SetText("");
        activeWordList = list;
        barSelected = -1;
        if (list != null)
        {
            saveButtons.SetActive(true);
            addButton.SetActive(true);
        }
        else
        {
            saveButtons.SetActive(false);
            addButton.SetActive(false);
        }
        ShowListboxView(true);
    }



    /// <summary>
    /// Picks out the app's child objects by their exact names; an object whose name matches no case
    /// is ignored, and the fields for a missing one stay null.
    /// </summary>
    public override void AssignObjects()
    {
        for (int i=0; i<objects.Count; i++)
        {
            var obj = objects[i];   
            switch(obj.name)
            {
                case "Header":
                    mainHeader = obj;
                    break;
                case "ListboxView":
                    listboxView = obj;
                    break;

                case "ListboxBar":
                    listboxBar = obj;
                    // The bar's height is read before it is hidden; SyncListboxes uses it to stack
                    // clones of this template.
                    listboxBarHeight = listboxBar.rects[0].sizeDelta.y;
                    listboxBar.Active(false);
                    break;

                case "ListboxParent":
                    listboxParent = obj;
                    break;

                case "SettingsParent":
                    settingsParent = obj;   
                    settingsWarning = settingsParent.texts[0];
                    break;

                case "CorrectHeader":
                    correctHeader = obj;
                    // In each settings header rects[1] and rects[2] hold the two input fields;
                    // each added input becomes one entry in settingsInputs.
                    correct_correct = correctHeader.rects[1].GetComponent<TMP_InputField>();
                    correct_rank = correctHeader.rects[2].GetComponent<TMP_InputField>();
                    settingsInputs.Add(correct_correct);
                    settingsInputs.Add(correct_rank);
                    break;

                case "WrongHeader":
                    wrongHeader = obj;
                    wrong_wrong = wrongHeader.rects[1].GetComponent<TMP_InputField>();
                    wrong_rank = wrongHeader.rects[2].GetComponent<TMP_InputField>();
                    settingsInputs.Add(wrong_wrong);
                    settingsInputs.Add(wrong_rank);
                    break;

                case "ScoreHeader":
                    scoreHeader = obj;
                    score_hour = scoreHeader.rects[1].GetComponent<TMP_InputField>();
                    score_score = scoreHeader.rects[2].GetComponent<TMP_InputField>();
                    settingsInputs.Add(score_hour);
                    settingsInputs.Add(score_score);
                    break;

                case "ScoreZeroHeader":
                    scoreZeroHeader = obj;
                    scorezero_rank = scoreZeroHeader.rects[1].GetComponent<TMP_InputField>();
                    settingsInputs.Add(scorezero_rank);
                    break;

                case "RankHeader":
                    rankHeader = obj;
                    break;

                case "ResetHeader":
                    resetHeader = obj;
                    break;

                case "Noyes":
                    resetNoyesButton = obj;
                    // The yes/no button flips activeListbox.resetScore each time it is clicked.
                    resetNoyesButton.buttons[0].onClick.AddListener(() =>
                    {
                        ToggleReset();
                    });
                    break;

                case "RankBar":
                    rankBarPrefab = obj;
                    break;

                case "SettingsBack":
                    settingsBackButton = obj;
                    settingsBackButton.buttons[0].onClick.AddListener(() =>
                    {
                        ButtonClicked(settingsBackButton.name);
                    });
                    break;

                case "SettingsSave":
                    settingsSaveButton = obj;
                    settingsSaveButton.buttons[0].onClick.AddListener(() =>
                    {
                        ButtonClicked(settingsSaveButton.name);
                    });
                    break;

                case "ButtonParent":
                    //We assign the buttons first, then we assign and THEN potentially turn off the addButton
                    buttonParent = obj;
                    for (int k = 0; k < buttonParent.buttons.Length; k++)
                    {

                        // A fresh local is taken each pass so that every listener passes its own
                        // button's name rather than the last one's.
                        string copy = buttonParent.buttons[k].name;
                        buttonParent.buttons[k].onClick.AddListener(() =>
                        {
                            ButtonClicked(copy);
                        });
                        
                        // The button whose name starts with 'A' is kept as addButton so
                        // StartupCall can show or hide it.
                        if (copy[0] == 'A')
                        {
                            addButton = buttonParent.buttons[k].gameObject;
                        }
                    }

                    // Within ButtonParent, rects[1] holds the selection buttons, rects[2] the save
                    // buttons and rects[3] the name input.
                    selectionButtons = buttonParent.rects[1].gameObject;
                    saveButtons = buttonParent.rects[2].gameObject;
                    saveFileInput = buttonParent.rects[3].GetComponent<TMP_InputField>();
                    warningText = buttonParent.texts[0];
                    break;
            }
        }
    }






    /// <summary>
    /// True shows the list panel and rebuilds the bars; false shows the settings panel and fills it
    /// through a coroutine, since the listbox may need loading first.
    /// </summary>
    public void ShowListboxView(bool b)
    {
        listboxParent.gameObject.SetActive(b);
        settingsParent.gameObject.SetActive(!b);
        if (b)
        {
            SyncListboxes();
        }
        else
        {
            StartCoroutine(SyncSettingsCRT());
        }
    }

    public IEnumerator SyncSettingsCRT()
    {
        // Settings live in the file's first two lines, so an unloaded listbox must be read before
        // its values can be shown.
        if (!activeListbox.loaded)
        {
            yield return LoadListboxCRT(activeListbox);
        }
        //A listbox whose file is gone was removed by the load; the list shows the warning
        if (activeListbox == null)
        {
            ShowListboxView(true);
            yield break;
        }

        // Each input shows the stored value as text; CheckInputs parses them back when the user
        // saves.
        correct_correct.text = activeListbox.correctAnswers.ToString();
        correct_rank.text = activeListbox.correctRank.ToString();
        
        wrong_wrong.text = activeListbox.wrongAnswers.ToString();
        wrong_rank.text = activeListbox.wrongRank.ToString();

        score_hour.text = activeListbox.hours.ToString();
        score_score.text = activeListbox.score.ToString();

        scorezero_rank.text = activeListbox.scorezero.ToString();

        // Passing false only refreshes the Yes/No display to match resetScore without changing it.
        ToggleReset(false);

        for(int i = 0; i < NUM_RANKS; i++)
        {
            rankBarInputs[i].text = activeListbox.ranks[i].ToString();
        }

        settingsWarning.SetText("");
        mainHeader.texts[0].SetText("Listbox Settings - " + activeListbox.name);
    }

    /// <summary>
    /// With toggle true the flag is flipped first; either way the button colour and label are then
    /// set from the current value.
    /// </summary>
    public void ToggleReset(bool toggle = true)
    {
        if(toggle)
        {
            activeListbox.resetScore = !activeListbox.resetScore;
        }
        if(activeListbox.resetScore)
        {
            resetNoyesButton.images[0].color = DBManager.YES_BUTTON;
            resetNoyesButton.texts[0].SetText("Yes");
        }
        else
        {
            resetNoyesButton.images[0].color = DBManager.NO_BUTTON;
            resetNoyesButton.texts[0].SetText("No");
        }
    }

    /// <summary>
    /// Actions that need a listbox check barSelected first and do nothing when no bar is selected.
    /// </summary>
    public override void ButtonClicked(string buttonName)
    {
        switch(buttonName)
        {
            case "Save": SaveListbox(activeWordList); break;
            case "Load": if (barSelected >= 0) { StartCoroutine(LoadAndDisplayCRT(listboxes[barSelected])); } break;
            case "Rename": if (barSelected >= 0) { RenameFile(listboxes[barSelected]); } break;
            case "Quick": if (barSelected >= 0) { StartCoroutine(QuickQuizCRT(listboxes[barSelected])); } break;
            case "Quiz": if (barSelected >= 0) { StartCoroutine(QuizCRT(listboxes[barSelected])); } break;
            // Deleting needs three clicks: the first two each set a one-second window in
            // deleteClickTimer, and Update clears the count when it runs out, so the third click
            // must come within a second of the second.
            case "Delete": 
                if (barSelected >= 0) { 
                    deleteClicked += 1; 
                    if(deleteClicked < 3) 
                    { 
                        deleteClickTimer = 1.0f; 
                    } 
                    else 
                    { 
                        DeleteListbox(); 
                    } 
                } break;

            case "Back": ShutdownCall(); break;
            case "Settings": 
                if (activeListbox != null)
                {
                    ShowListboxView(false);
                }
                break;
            case "Add":
                //If we are working with a listbox and trying to merge it with itself, we should be wary and kill that attempt
                if(activeListbox != null)
                {
                    // ListboxAddRedundancy returning true means the request is refused and only
                    // the warning is shown.
                    if (!wordCrow.ListboxAddRedundancy(activeListbox))
                    {
                        StartCoroutine(AddToListboxCRT(activeListbox, activeWordList));
                    }
                    else
                    {
                        warningText.SetText("A listbox can't really have words added from itself...");
                    }
                }
                break;


            // Nothing is written unless CheckInputs accepts every field, and only then are the
            // values copied into activeListbox and saved.
            case "SettingsSave": if(activeListbox != null && CheckInputs()) { StartCoroutine(SaveListboxCRT(activeListbox)); } break;
            case "SettingsBack": ShowListboxView(true); break;
        }
    }

    /// <summary>
    /// Clears the old bar's highlight before moving the selection; an index of -1 deselects and
    /// hides the selection buttons.
    /// </summary>
    public void ListBarClicked(int ind)
    {
        if (barSelected >= 0)
        {
            listboxBars[barSelected].images[0].color = BAR_IDLE_COLOR;
        }

        barSelected = ind;
        if (barSelected >= 0)
        {
            activeListbox = listboxes[barSelected];
            listboxBars[barSelected].images[0].color = BAR_SELECTED_COLOR;   
            saveFileInput.text = listboxes[barSelected].name;
            selectionButtons.SetActive(true);
        }
        else
        {
            selectionButtons.SetActive(false);
            activeListbox = null;
        }
    }

    /// <summary>
    /// Click count and remaining time window for the three-click delete; SyncListboxes and Update
    /// reset both to 0.
    /// </summary>
    private int deleteClicked = 0;
    private float deleteClickTimer = 0;


    /// <summary>
    /// Deletes the file first, then removes the entry from both lists and rebuilds the bars.
    /// </summary>
    public void DeleteListbox()
    {
        if (activeListbox != null)
        {
            string filepath = Application.persistentDataPath + "/Listboxes/" + activeListbox.name + ".txt";
            File.Delete(filepath);
            RemoveListbox(activeListbox);
        }
    }


    /// <summary>
    /// A missing folder is created and the method returns at once, leaving the lists empty.
    /// </summary>
    public void LoadListboxes()
    {
        string filepath = Application.persistentDataPath + "/Listboxes/";
        if (!Directory.Exists(filepath))
        {
            Directory.CreateDirectory(filepath);
            return;
        }

        //This is just a list of all filepaths within this folder, meaning literally every file should be a listbox
        string[] allFiles = Directory.GetFiles(filepath, "*.txt");
        for(int i = 0; i < allFiles.Length; i++)
        {
            Listbox listbox = new Listbox();
            var name = Path.GetFileNameWithoutExtension(allFiles[i]);
            var split = name.Split('_');
            //If it has a _year in the name then we split it off, since we append years to all names (this should not be allowed...) for uniqueness of files
            listbox.name = split[0];
            // The bar shows the file's last access time, not the time it was written.
            listbox.timestamp = File.GetLastAccessTime(allFiles[i]);

            listboxes.Add(listbox);
            listboxNames.Add(listbox.name);
            //We keep track of the filepath further down in case we load it
            listbox.listboxIndex = i;
        }
    }

    /// <summary>
    /// Relies on box.listboxIndex matching the list position, which SyncListboxes renumbers;
    /// afterwards the selection is cleared and the bars rebuilt.
    /// </summary>
    public void RemoveListbox(Listbox box)
    {
        listboxes.RemoveAt(box.listboxIndex);
        listboxNames.RemoveAt(box.listboxIndex);
        box = null;
        barSelected = -1;
        activeListbox = null;
        SyncListboxes();
    }


    /// <summary>
    /// Reuses existing bars, clones the template only when there are more listboxes than bars, and
    /// hides the rest, so bars are never destroyed. Opening the list also cancels any delete click
    /// sequence in progress.
    /// </summary>
    public void SyncListboxes()
    {
        deleteClicked = 0;
        deleteClickTimer = 0;
        for(int i=0; i < listboxes.Count; i++)
        {
            GameObject go;
            GUIObject bar;
            if (i < listboxBars.Count)
            {
                bar = listboxBars[i];
                go = bar.gameObject;
            }
            else
            {
                go = Instantiate(listboxBar.gameObject, listboxView.rects[1]);
                bar = go.GetComponent<GUIObject>();
                listboxBars.Add(bar);
                //When adding a new bar, we add this index, which will be incremented as this function is repeated, telling it which index to be worked with
                //Doing it this way since putting in 'i' directly makes it get incremented for every bar, meaning that every bar would end up thinking it is the last index
                int ind = i;
                bar.buttons[0].onClick.AddListener(() =>                                
                {
                    ListBarClicked(ind);
                });
            }
            go.SetActive(true);
            // Bars stack downward from the top; with a height of 50 the third bar (i=2) sits at y
            // = -100.
            bar.rects[0].anchoredPosition = new Vector2(0, -listboxBarHeight * i);
            bar.index = i;
            bar.texts[0].SetText(listboxes[i].name);
            bar.texts[1].SetText(listboxes[i].timestamp.ToString());
            

            if (barSelected == i)
            {
                bar.images[0].color = BAR_SELECTED_COLOR;
            }
            else
            {
                bar.images[0].color = BAR_IDLE_COLOR;
            }
            // Renumbering here keeps every listboxIndex equal to its list position after any add
            // or removal.
            listboxes[i].listboxIndex = i;
        }
        Vector2 size = listboxView.rects[1].sizeDelta;
        // The scroll content is made exactly tall enough for all bars, for example 3 bars of
        // height 50 give 150.
        size.y = listboxBarHeight * listboxes.Count;
        listboxView.rects[1].sizeDelta = size;

        //If we have too many bars active, we loop through them and turn them off
        for (int i = listboxes.Count; i < listboxBars.Count; i++)
        {
            listboxBars[i].Active(false);
        }
        // Re-derives activeListbox from the selection so both stay consistent after the rebuild.
        if (barSelected >= 0)
        {
            //If we have one selected, the selections buttons are shown
            selectionButtons.SetActive(true);
            activeListbox = listboxes[barSelected];
        }
        else
        {
            selectionButtons.SetActive(false);
            activeListbox = null;
        }

        mainHeader.texts[0].SetText("Listbox Manager");
    }


    //We go through all setting inputs and make sure none of them are empty or negative, if they are we revert them to the saved values, else
    //we return true and pass the settings into the active listbox
    public bool CheckInputs()
    {
        bool wrong = false;
        settingsWarning.SetText("");
        // Values are parsed into these scratch arrays first, so activeListbox changes only when
        // every field passes.
        int[] ranks = new int[NUM_RANKS];
        int[] settingsOut = new int[NUM_SETTINGS];
        for (int i = 0; i < NUM_RANKS; i++)
        {
            if(rankBarInputs[i].text.Length <= 0)
            {
                wrong = true;
                rankBarInputs[i].text = activeListbox.ranks[i].ToString();
            }
            else
            {
                if (!int.TryParse(rankBarInputs[i].text, out ranks[i]) || ranks[i] < 0)
                {
                    wrong = true;
                    rankBarInputs[i].text = activeListbox.ranks[i].ToString();
                }
            }
        }



        // Settings that fail are put back from the listbox by calling SyncSettings with its
        // default -1.
        for (int i = 0; i < NUM_SETTINGS; i++)
        {
            if(settingsInputs[i].text.Length <= 0)
            {
                wrong = true;
                SyncSettings(settingsInputs[i]);
            }
            else
            {
                if(!int.TryParse(settingsInputs[i].text, out settingsOut[i]) || settingsOut[i] < 0)
                {
                    wrong = true;
                    SyncSettings(settingsInputs[i]);
                }
            }
        }

        // A single bad field rejects the whole save; the warning lists the rule and the fields
        // already show their old values again.
        if (wrong)
        {
            settingsWarning.SetText("Please make sure all inputs are filled in and are >= 0. Any inputs not meeting this criteria have been reverted to the previously saved values.");
            return false;
        }
        // Reached only when all values are whole numbers of 0 or more, so each call to
        // SyncSettings below writes to the listbox instead of reverting.
        for (int i = 0; i < NUM_RANKS; i++)
        {
            activeListbox.ranks[i] = ranks[i];
        }
        for (int i = 0; i < NUM_SETTINGS; i++)
        {
            SyncSettings(settingsInputs[i], settingsOut[i]);
        }
        return true;
    }

    
    /// <summary>
    /// Renames only the file on disk and the in-memory name; the new name must be non-empty and not
    /// in listboxNames.
    /// </summary>
    public void RenameFile(Listbox box)
    {
        warningText.SetText("");
        string writeFileName = saveFileInput.text;
        // Underscores are removed because LoadListboxes keeps only the part of a file name before
        // the first '_'; "my_list" becomes "mylist".
        writeFileName = writeFileName.Replace("_", "");
        if (writeFileName.Length > 0)
        {
            if (!listboxNames.Contains(writeFileName))
            {
                string oldpath = Application.persistentDataPath + "/Listboxes/" + box.name + ".txt";
                string newpath = Application.persistentDataPath + "/Listboxes/" + writeFileName + ".txt";
                if (File.Exists(oldpath))
                {
                    // The file is moved before box.name changes, because oldpath is built from the
                    // old name.
                    File.Move(oldpath, newpath);
                    warningText.SetText(box.name + " succesfully renamed to " + writeFileName);
                    box.name = writeFileName;
                    listboxNames[box.listboxIndex] = writeFileName;
                    SyncListboxes();
                }
                else
                {
                    // A missing file means the entry is stale, so it is removed instead of
                    // renamed.
                    warningText.SetText("The savefile for this listbox was somehow not found.. removing it from the list");
                    RemoveListbox(box);
                }



            }
            else
            {
                warningText.SetText("This name is already in use. Can't rename to that, sorry");

            }

        }

    }








    /// <summary>
    /// Matches the input by its object name; with val below 0 the field is refilled from the
    /// listbox, otherwise val is stored in the listbox. An unmatched name does nothing.
    /// </summary>
    public void SyncSettings(TMP_InputField field, int val = -1)
    {
        switch(field.name)
        {
            case "correct_correct": if(val < 0) { field.text = activeListbox.correctAnswers.ToString(); } else { activeListbox.correctAnswers = val; } break;
            case "correct_rank": if (val < 0) { field.text = activeListbox.correctRank.ToString(); } else { activeListbox.correctRank = val; } break;
            case "wrong_wrong": if (val < 0) { field.text = activeListbox.wrongAnswers.ToString(); } else { activeListbox.wrongAnswers = val; } break;
            case "wrong_rank": if (val < 0) { field.text = activeListbox.wrongRank.ToString(); } else { activeListbox.wrongRank = val; } break;
            case "score_hour": if (val < 0) { field.text = activeListbox.hours.ToString(); } else { activeListbox.hours = val; } break;
            case "score_score": if (val < 0) { field.text = activeListbox.score.ToString(); } else { activeListbox.score = val; } break;
            case "scorezero": if (val < 0) { field.text = activeListbox.scorezero.ToString(); } else { activeListbox.scorezero = val; } break;
        }
    }





    /// <summary>
    /// Loads on demand, then starts the quiz only if loading succeeded; a missing file leaves
    /// loaded false and nothing starts.
    /// </summary>
    public IEnumerator QuickQuizCRT(Listbox listbox)
    {
        if (!listbox.loaded)
        {
            yield return LoadListboxCRT(listbox);
        }
        if (listbox.loaded)
        {
            wordCrow.SetActiveListbox(listbox);
            wordCrow.QuickQuiz();
        }
        
        yield return null;    
    }

    
    /// <summary>
    /// Same load-then-check pattern as QuickQuizCRT, but opens the quiz settings app instead.
    /// </summary>
    public IEnumerator QuizCRT(Listbox listbox)
    {
        if (!listbox.loaded)
        {
            yield return LoadListboxCRT(listbox);
        }
        if(listbox.loaded)
        {
            wordCrow.SetActiveListbox(listbox);
            wordCrow.OpenApp(WordCrow.QUIZ_SETTINGS);
        }
        yield return null;
    }



    //This saves the data of the current listbox without having it reiterate through all words
    public IEnumerator SaveListboxCRT(Listbox listbox)
    {
        string path = Application.persistentDataPath + "/Listboxes/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        warningText.SetText("");
        string filepath = path + listbox.name + ".txt";
        if (File.Exists(filepath))
        {
            string saveString = "Saving Listbox " + listbox.name;
            UpdateProgressDialog("Saving", 0, saveString);
            // Each yield gives a frame for the progress dialog to redraw between the file steps.
            yield return null;


            var allLines = File.ReadAllLines(filepath);
            UpdateProgressDialog("Saving", .33f, saveString);
            yield return null;

            allLines[0] = listbox.SaveStats();
            allLines[1] = listbox.SaveRanks();
            UpdateProgressDialog("Saving", .67f, saveString);
            yield return null;

            File.WriteAllLines(filepath, allLines);
            yield return null;

            RemoveDBProgress();
        }
        else
        {
            // A missing file means the listbox no longer exists on disk, so it is dropped from the
            // list.
            warningText.SetText("The filepath of this listbox does not seem to exist anymore. Removing it from the list");
            RemoveListbox(listbox);
        }
    }





    //Starts saving an entire listbox from a given wordlist. There are two paths through here: 1. There might already be a listbox under the name the user entered,
    //in which case we make sure the save wanted to overwrite is intended. 2. There is no savefile, in which case we needn't worry.
    //Either way we eventually call savelistbox, which might call save listbox again holding the actual saving and load information
    public void SaveListbox(List<Word> wordlist)
    {
        // Underscores are removed for the same reason as in RenameFile, and the cleaned name is
        // written back so the user sees it.
        string listboxname = saveFileInput.text;
        listboxname = listboxname.Replace("_", "");
        saveFileInput.text = listboxname;

        if (listboxname.Length > 0)
        {
            int ind = listboxNames.IndexOf(listboxname);
            if (ind >= 0)
            {
                // A second Save click confirms an overwrite because the warning set on the first
                // click begins with 'W'; any other message in warningText makes it ask again.
                if (warningText.text.Length > 0 && warningText.text[0] == 'W')
                {
                    StartCoroutine(SaveListboxCRT(wordlist, listboxname, listboxes[ind]));
                }
                else
                {
                    warningText.SetText("Warning: this will overwrite a previously saved list! Click on 'Save' again if you are sure.");
                }
            }
            else
            {
                StartCoroutine(SaveListboxCRT(wordlist, listboxname));
            }
        }
        else
        {
            warningText.SetText("Name cannot be empty.");
        }
    }


    //Saves the given word list into a listbox file. If a listbox is passed in, its contents are replaced by the word list
    public IEnumerator SaveListboxCRT(List<Word> wordlist, string filename, Listbox listbox = null)
    {
        // Builds the full file from the word list: stats line, ranks line, then the lines produced
        // by alphaList.
        string path = Application.persistentDataPath + "/Listboxes/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        warningText.SetText("");
        string filepath = path + filename + ".txt";

        //Something to instruct the user on the ongoing process - no click registration either
        string saveString = "Saving Listbox " + filename;
        string createString = "Creating Listbox " + filename;

        // Progress is reported and a frame yielded once every 5000 words, at i = 0, 5000, 10000
        // and so on.
        int count = wordlist.Count;
        int large = 5000;

        //Only if this is a new list we create ourselves here - recall that we pass in the listbox if we pass in a bar as well
        //meaning that we are merely trying to replace a preivously existing listbox
        if (listbox == null)
        {
            // A new listbox is appended to both lists here; its listboxIndex is set when
            // SyncListboxes runs at the end.
            listbox = new Listbox();
            listbox.name = filename;
            listbox.timestamp = DateTime.Now;
            listboxes.Add(listbox);
            listboxNames.Add(listbox.name);
        }
        else
        {
            // An existing listbox is emptied so the word list replaces its contents instead of
            // merging with them.
            listbox.Clear();
            listbox.timestamp = DateTime.Now;
        }

        //Creating stage
        UpdateProgressDialog("Created : 0 / " + count.ToString(), 0, createString);

        for (int i = 0; i < count; i++)
        {
            listbox.Add(wordlist[i]);
            if(i % large == 0)
            {
                UpdateProgressDialog("Created : " + (i+1) + " / " + count.ToString(), (1.0f * i) / count, saveString);
                yield return null;
            }
        }

        //Saving stage
        UpdateProgressDialog("Saved : 0 / " + count.ToString(), 0f, saveString);

        List<string> allStrings = new List<string>();
        // These two lines must come first so LoadListboxCRT can read stats and ranks before the
        // word lines.
        allStrings.Add(listbox.SaveStats());
        allStrings.Add(listbox.SaveRanks());

        // The word lines are appended to allStrings by this coroutine before the file is written.
        yield return listbox.alphaList.GetSaveStringsCRT(allStrings, saveString, this);
        
        File.WriteAllLines(filepath, allStrings);
        // The words are already in memory, so the listbox counts as loaded without reading the
        // file back.
        listbox.loaded = true;
        
        RemoveDBProgress();
        SyncListboxes();
        yield return null;
    }





    /// <summary>
    /// Hands the listbox to the viewer and closes this app only when loading succeeded.
    /// </summary>
    public IEnumerator LoadAndDisplayCRT(Listbox list)
    {
        if (!list.loaded)
        {
            yield return LoadListboxCRT(list);
        }
        if(list.loaded)
        {
            wordCrow.ViewListbox(list);
            ShutdownCall();
        }
        yield return null;
    }


    /// <summary>
    /// Hours since the file was last written, taken at load time and passed on to the word loading.
    /// </summary>
    private int loadingHours = 0;
    public IEnumerator LoadListboxCRT(Listbox list)
    {
        warningText.SetText("");
        string listboxName = list.name + ".txt";
        string path = Application.persistentDataPath + "/Listboxes/";
        // If the folder is missing nothing happens and list.loaded stays false, which the callers
        // check.
        if (Directory.Exists(path))
        {
            string filepath = path + listboxName;
            if (!File.Exists(filepath))
            {
                warningText.SetText("The filepath of this listbox does not seem to exist anymore. Removing it from the list");
                RemoveListbox(list);
            }
            else
            {
                var allStrings = File.ReadAllLines(filepath);
                // Cleared before reading so a reload does not add the same words twice.
                list.Clear();

                int count = 0;
                list.LoadStats(allStrings[count++]);
                list.LoadRanks(allStrings[count++]);

                //Hours calculated here so that leaving a quiz for a short while does not affect the hour counter
                loadingHours = Utility.HoursPassed(DateTime.Now, File.GetLastWriteTime(filepath));
                Debug.Log("HOURS L : " + loadingHours.ToString());

                //We are going to start reading the string, so we usually update the dialog box here
                string loadString = "Loading Listbox " + list.name;

                UpdateProgressDialog("0", 0.0f, loadString);

                // alphaList reads from line index count onward and also receives the hours since
                // the last write.
                yield return list.alphaList.LoadStringsCRT(allStrings, count, loadingHours, list, loadString, this);
                
                // Set only after all lines are read; callers test this flag to tell success from a
                // removed listbox.
                list.loaded = true;
                RemoveDBProgress();
            }

        }
    }




    
    /// <summary>
    /// Loads the listbox if needed, then adds each word with AddWithCheck and hands off to
    /// SaveListboxCRT(Listbox).
    /// </summary>
    public IEnumerator AddToListboxCRT(Listbox box, List<Word> words)
    {
        if (!box.loaded)
        {
            yield return LoadListboxCRT(box);
        }

        if (box.loaded)
        {
            // Progress updates and yields happen once every 1000 words, at i = 0, 1000, 2000 and
            // so on.
            int large = 1000;
            int count = words.Count;
            string addString = "Adding Words To Listbox " + box.name;
            UpdateProgressDialog("0 / " + count.ToString(), 0f, addString);

            for (int i = 0; i < count; i++)
            {
                box.AddWithCheck(words[i]);
                if (i % large == 0)
                {
                    UpdateProgressDialog(i.ToString() + " / " + count.ToString(), (i * 1.0f) / count, addString);
                    yield return null;
                }
            }
            yield return SaveListboxCRT(box);
        }
        yield return null;
    }
    
    /// <summary>
    /// Counts down the delete window each frame; when it reaches zero the click count resets, so a
    /// slow third click starts the count over.
    /// </summary>
    private void Update()
    {
        if(deleteClickTimer > 0)
        {
            deleteClickTimer -= Time.deltaTime;
            if(deleteClickTimer <= 0)
            {
                deleteClickTimer = 0;
                deleteClicked = 0;
            }
        }
    }
}
