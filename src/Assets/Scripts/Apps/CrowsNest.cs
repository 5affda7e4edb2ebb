/*
 * The hub menu. It builds three scrolling lists of launch buttons from name arrays and routes
 * clicks to WordCrow.OpenApp by app index. Each name array is paired, by position, with a bool
 * array. A true entry gets an overlay and no click listener. StartupCall reads the active database
 * and listbox to fill the status box and to set dbLoaded, which the database-dependent entries
 * check before opening.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrowsNest : App {

    /// <summary>
    /// Each name array is paired with the bool array below it by position, so the two must have the
    /// same length.
    /// </summary>
    string[] APPS = new string[] {DBMANAGER, LISTBOX_MANAGER, QUIZZER, DICTIONARY };
    string[] TOOLS = new string[] {SCORESHEET, WORD_JUDGE, DIGITAL_CLOCK, TILEBAG_EDITOR, BOARD_EDITOR };
    string[] GAMES = new string[] {LOST_SLOT_LOTS, CHESSWORDS };

    /// <summary>
    /// All false, so every entry in APPS gets a click listener.
    /// </summary>
    bool[] APPS_CONS = new bool[4];
    bool[] TOOLS_CONS = new bool[] { false, false, false, true, true};
    bool[] GAMES_CONS = new bool[] { true, true };
    
    GUIObject appsScroll;
    GUIObject gamesScroll;
    GUIObject toolsScroll;
    GUIObject appButtonPrefab;
    GUIObject activeDBBox;
    Vector2 appButtonSize;
    Vector2 appButtonOffset;
    Vector2 scrollMaxSize;
    float scrollOffset;

    WordDB activeDB;
    Listbox activeListbox;
    /// <summary>
    /// True when either a database or a listbox is active; Quizzer, Word Judge and Dictionary do
    /// not open without it.
    /// </summary>
    bool dbLoaded;

    GameObject consPrefab;

    public const string DBMANAGER = "Database Manager";
    public const string LISTBOX_MANAGER = "Listbox Manager";
    public const string QUIZZER = "Quizzer";
    public const string SCORESHEET = "Scoresheet";
    public const string WORD_JUDGE = "Word Judge";
    public const string CHESSWORDS = "Chesswords";
    public const string LOST_SLOT_LOTS = "Lost Slot Lots";
    public const string TILEBAG_EDITOR = "Tilebag Editor";
    public const string DICTIONARY = "Dictionary";
    public const string DIGITAL_CLOCK = "Chess Clock";
    public const string BOARD_EDITOR = "Board Editor";

    public override void StartCall(WordCrow wc) {
        base.StartCall(wc);
        consPrefab = wordCrow.consPrefab;
        // Without an AppButton found by AssignObjects, no button lists are built.
        if (appButtonPrefab == null) return;
        appButtonSize = appButtonPrefab.rects[0].sizeDelta;
        appButtonOffset = appButtonPrefab.rects[0].anchoredPosition;
        // The absolute value lets the offset act as a positive gap whatever sign the prefab's y
        // position has.
        appButtonOffset.y = Mathf.Abs(appButtonOffset.y);

        scrollMaxSize = appsScroll.rects[0].sizeDelta;

        appButtonPrefab.Active(false);
        GenerateButtons(GAMES, gamesScroll, GAMES_CONS);
        GenerateButtons(APPS, appsScroll, APPS_CONS);
        GenerateButtons(TOOLS, toolsScroll, TOOLS_CONS);
        // Stays false until StartupCall checks what is active.
        dbLoaded = false;
    }

    public override void StartupCall() {
        base.StartupCall();

        activeDB = wordCrow.activeDatabase;
        activeListbox = wordCrow.activeListbox;
        
        dbLoaded = true;

        // When both a listbox and a database are set, the listbox is the one shown.
        if (activeDB == null && activeListbox == null) {
            activeDBBox.texts[0].SetText("Active\nDatabase");
            activeDBBox.texts[1].SetText("---");
            activeDBBox.texts[2].gameObject.SetActive(true);
            dbLoaded = false;
        } else if (activeListbox != null) {
            activeDBBox.texts[0].SetText("Active\nListbox");
            activeDBBox.texts[1].SetText(activeListbox.name);
            activeDBBox.texts[2].gameObject.SetActive(false);
        } else {
            activeDBBox.texts[0].SetText("Active\nDatabase");
            activeDBBox.texts[1].SetText(activeDB.name);
            activeDBBox.texts[2].gameObject.SetActive(false);
        }
        
    }

    public void GenerateButtons(string[] list, GUIObject parent, bool[] cons) {
        for (int i = 0; i<list.Length; i++) {
            GameObject obj = Instantiate(appButtonPrefab.gameObject, parent.rects[1]);
            obj.SetActive(true);
            GUIObject button = obj.GetComponent<GUIObject>();

            button.texts[0].SetText(list[i]);

            // A per-iteration copy, so each listener opens its own entry.
            string name = list[i];

            // Buttons stack downward from the top margin; with a gap of 10 and a height of 50,
            // they sit at -10, -70 and -130.
            button.rects[0].anchoredPosition = new Vector2(0,-appButtonOffset.y - (appButtonOffset.y + appButtonSize.y) * i);

            if (cons[i]) {
                // Flagged entries get an overlay 5% larger than the button and no listener, so
                // clicks on them do nothing.
                Instantiate(consPrefab, button.rects[0]).GetComponent<RectTransform>().sizeDelta = appButtonSize*1.05f;
            } else {
                button.buttons[0].onClick.AddListener(delegate { ButtonClicked(name); });
            }
        }

        // The content height covers margins on both ends plus one gap and height per button: 3
        // buttons with a gap of 10 and a height of 50 give 20 + 180 = 200.
        float height = appButtonOffset.y*2 + (appButtonOffset.y + appButtonSize.y) * list.Length;
        Vector2 size = parent.rects[1].sizeDelta;
        size.y = height;

        parent.rects[1].sizeDelta = size;
    }

    public override void ButtonClicked(string str) {
        int ind = 0;
        // Entries that set this false keep the current screen open under the new one.
        bool consumeCurrent = true;
        switch (str) {

            case DBMANAGER:
                ind = WordCrow.DB_MANAGER;
                break;
            case LISTBOX_MANAGER:
                ind = WordCrow.LISTBOX_MANAGER;
                consumeCurrent = false;
                break;
            case QUIZZER:
                if (!dbLoaded) {
                    // -1 marks that nothing opens, because these entries need an active database
                    // or listbox.
                    ind = -1;
                    break;
                }
                ind = WordCrow.QUIZ_SETTINGS;
                consumeCurrent = false;
                break;
            case SCORESHEET:
                ind = WordCrow.SCORESHEET;
                break;
            case WORD_JUDGE:
                if (!dbLoaded) {
                    ind = -1; break;
                }
                ind = WordCrow.WORD_JUDGE;
                consumeCurrent = false;
                break;
            case LOST_SLOT_LOTS:
                ind = WordCrow.LOST_SLOT_LOTS;
                break;
            case CHESSWORDS:
                ind = WordCrow.CHESSWORDS;
                break;
            case TILEBAG_EDITOR:
                ind = WordCrow.TILEBAG_EDITOR;
                consumeCurrent = false;
                break;
            case DICTIONARY:
                if (!dbLoaded) {
                    ind = -1;
                    break;
                }
                ind = WordCrow.DICTIONARY;
                consumeCurrent = false;
                break;
            case DIGITAL_CLOCK:
                ind = WordCrow.DIGITAL_CLOCK;
                consumeCurrent = false;
                break;
            case BOARD_EDITOR:
                ind = WordCrow.BOARD_EDITOR;
                consumeCurrent = false;
                break;
        }
        if (ind >= 0) {
            // The third argument is always the opposite of consumeCurrent.
            wordCrow.OpenApp(ind, consumeCurrent, !consumeCurrent);
        }
        
    }

    /// <summary>
    /// Finds the widgets by their GameObject name; names with no case are ignored.
    /// </summary>
    public override void AssignObjects() {
        for (int i = 0; i < objects.Count; i++) {
            GUIObject obj = objects[i];
            switch (obj.name) {

                case "AppsScroll":
                    appsScroll = obj;
                    break;
                case "ToolsScroll":
                    toolsScroll = obj;
                    break;
                case "GamesScroll":
                    gamesScroll = obj;
                    break;
                case "AppButton":
                    appButtonPrefab = obj;
                    break;
                case "ActiveDB":
                    activeDBBox = obj;
                    break;
            }
        }
    }

}
