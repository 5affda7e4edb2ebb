/*
 * A board layout editor screen plus the Board data types it edits. AssignObjects binds named
 * widgets and wires the manager and default menus; StartCall sizes the squares and wires the
 * remaining buttons, then scans the save folder. The activeBoard is shown through a pool of reused
 * BoardSquare objects, and each BoardSquareInfo links to the visual square it drives. Boards are
 * saved to and loaded from text files in the save folder, while savedBoards and savedBoardNames
 * stay index-aligned lists that mirror those files. Board text is four header lines followed by
 * one "type_multiplier_bonus" line per square.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;

public class BoardEditor : App {

    /// <summary>
    /// savedBoards and savedBoardNames are parallel; position i in one matches position i in the
    /// other, and Board.index holds that position.
    /// </summary>
    List<Board> savedBoards;
    /// <summary>
    /// Visual squares reused across SyncBoard calls; they are hidden rather than destroyed when not
    /// needed.
    /// </summary>
    List<BoardSquare> squarePool;
    List<string> savedBoardNames;
    /// <summary>
    /// Rows in the manager list, pooled the same way and matched to savedBoards by position.
    /// </summary>
    List<GUIObject> savefileBoxes;

    Board activeBoard;

    GUIObject boardView;
    RectTransform boardContent;
    RectTransform boardTileParent;
    RectTransform boardSquareParent;
    GUIObject squareSelectView;
    GUIObject squareAddBox;
    GUIObject optionsBox;
    GUIObject saveButton;
    GUIObject backButton;
    GUIObject managerButton;
    GUIObject clearButton;
    GUIObject defaultButton;
    GUIObject managerScreen;
    TMPro.TMP_InputField filenameInput;
    TMPro.TMP_InputField managerFilenameInput;

    Vector2 squareAddBoxSize;
    int squareAddBoxColumns;
    GUIObject savefileBoxPrefab;
    float savefileBoxHeight;
    GUIObject savefileSelected;

    GUIObject defaultMenu;
    GUIObject defaultButtonPrefab;
    GUIObject[] defaultButtons;
    Vector2 defaultButtonSize;
    GUIObject defaultSelected;

    /// <summary>
    /// Names offered in the default menu; a button's index selects its entry here.
    /// </summary>
    private static string[] DEFAULTS = new string[] { "Standard" };
    
    string saveFolder;
    GameObject boardSquarePrefab;
    Vector2 squareSize;

    public override void StartCall(WordCrow wc) {
        base.StartCall(wc);
        boardSquarePrefab = wordCrow.squarePrefab;
        saveFolder = Application.persistentDataPath + "/Boards/";
        activeBoard = new Board();
        squarePool = new List<BoardSquare>();
        savedBoards = new List<Board>();
        savedBoardNames = new List<string>();
        savefileBoxes = new List<GUIObject>();

        // The whole setup is skipped when the layout has no SquareAddBox; AssignObjects has
        // already run inside base.StartCall, so the other widgets are set by now.
        if (squareAddBox != null) {

            // The board view width is split into 15 squares, so a 600-wide view gives 40x40
            // squares.
            squareSize.x = boardView.rects[0].rect.size.x / 15f;
            squareSize.y = squareSize.x;
            squareAddBoxSize = squareAddBox.rects[0].sizeDelta;
            float width = squareSelectView.rects[0].rect.size.x;
            // Columns are rounded down and the box is widened to fill the row exactly; for
            // example, width 500 with 120-wide boxes gives 4 columns, 480 is not 500, so boxes
            // become 125x125.
            squareAddBoxColumns = Mathf.FloorToInt(width / squareAddBoxSize.x);
            if (squareAddBoxSize.x * squareAddBoxColumns != width) {
                float sideLen = width / (float)squareAddBoxColumns;
                squareAddBoxSize = new Vector2(sideLen, sideLen);
                squareAddBox.rects[0].sizeDelta = squareAddBoxSize;
            }

            squareAddBox.buttons[0].onClick.AddListener(delegate { AddSquareType(); });
            savefileBoxHeight = savefileBoxPrefab.rects[0].sizeDelta.y;
            savefileBoxPrefab.Active(false);
            saveButton.buttons[0].onClick.AddListener(delegate { SaveBoard(); });
            managerButton.buttons[0].onClick.AddListener(delegate { OpenManager(true); });
            backButton.buttons[0].onClick.AddListener(delegate { ShutdownCall(); });
            clearButton.buttons[0].onClick.AddListener(delegate { ClearBoard(); });
            defaultButton.buttons[0].onClick.AddListener(delegate { OpenDefaultMenu(true); });

            defaultMenu.Active(false);
            managerScreen.Active(false);
            // Reads the save folder so the manager list is populated before first use.
            SyncSaveFiles();
        }
        

    }

    public void ClearBoard() {
        if (activeBoard != null) {
            activeBoard.Clear();
            SyncBoard();
        }
    }

    public void AddSquareType() {
    }

    public void OpenManager(bool b) {
        managerScreen.Active(b);
    }

    public void OpenDefaultMenu(bool b) {

        defaultMenu.Active(b);

        // The buttons are built once, on the first open; later opens only show the menu.
        if (b && defaultButtons == null) {
            defaultButtons = new GUIObject[DEFAULTS.Length];
            // Number of buttons per row: the menu width divided by the button width, rounded down.
            int width = Mathf.FloorToInt(defaultMenu.rects[1].rect.width / defaultButtonSize.x);
            for (int i = 0; i < DEFAULTS.Length; i++) {
                GUIObject button = Instantiate(defaultButtonPrefab.gameObject, defaultMenu.rects[1]).GetComponent<GUIObject>();
                defaultButtons[i] = button;
                button.Active(true);
                button.index = i;
                // Buttons fill rows left to right; with 3 per row, button 4 sits in column 1 of
                // row 1.
                button.rects[0].anchoredPosition = new Vector2((i%width) * defaultButtonSize.x, (i/width) * defaultButtonSize.y);

                // The loop variable is shared by all iterations, so each listener captures its own
                // copy.
                int ind = i;

                button.buttons[0].onClick.AddListener(delegate { ButtonClicked(ind, "D"); });
                button.texts[0].SetText(DEFAULTS[i]);
            }
        }
    }

    public void SyncBoard(Board b) {
        activeBoard = b;
        SyncBoard();
    }

    public void SyncBoard() {
        // Squares are laid out column-major: i walks width and j walks height, and pool slot
        // activeInd = i*height + j.
        int totalSquares = activeBoard.width * activeBoard.height;
        int activeInd = 0;
        for (int i = 0; i < activeBoard.width; i++) {
            for (int j = 0; j < activeBoard.height; j++) {

                BoardSquare square;
                GameObject obj;

                if (activeInd < squarePool.Count) {
                    square = squarePool[activeInd];
                    obj = square.gameObject;
                } else {
                    // New squares are parented to the board content rect, the same rect resized at
                    // the end of this method.
                    obj = Instantiate(boardSquarePrefab, boardView.rects[1]);
                    square = obj.GetComponent<BoardSquare>();
                    squarePool.Add(square);
                }
                obj.SetActive(true);
                square.rect.sizeDelta = squareSize;
                square.rect.anchoredPosition = new Vector2(squareSize.x * i, squareSize.y * j);
                // Links the data cell to its visual square so later changes can reach the
                // on-screen object.
                activeBoard.squares[i, j].square = square;
                activeInd++;
            }
        }
        // Pooled squares beyond the board's count are hidden; for example, a 225-square board with
        // a 300-square pool hides slots 225 to 299.
        for (int i = totalSquares; i < squarePool.Count; i++) {
            squarePool[i].gameObject.SetActive(false);
        }

        // The content rect grows to hold the whole grid, so a 15x15 board with 40-unit squares
        // becomes 600x600.
        boardView.rects[1].sizeDelta = new Vector2(activeBoard.width*squareSize.x, activeBoard.height*squareSize.y);
    }

    public void SaveBoard() {
        SaveBoard(filenameInput.text);
    }

    public void SaveBoard(string filename) {

        // An empty name does nothing: no file, no popup.
        if (filename.Length > 0) {

            string path = saveFolder + filename + ".txt";

            string[] save = activeBoard.SaveString();

            // The file is written before the in-memory lists change, and any existing file of that
            // name is overwritten.
            File.WriteAllLines(path, save);

            int ind = savedBoardNames.IndexOf(filename);
            if (ind >= 0) {
                // An equal index is taken to mean the active board already is that saved entry, so
                // nothing is copied; otherwise the saved entry takes a copy of the active board
                // and becomes active.
                if (ind != activeBoard.index) {
                    savedBoards[ind].Overwrite(activeBoard);
                    activeBoard = savedBoards[ind];
                }

            } else {
                // A new name gets a fresh Board holding a copy of the active layout, added to both
                // parallel lists.
                Board board = new Board(filename);
                board.Overwrite(activeBoard);
                activeBoard = board;
                savedBoardNames.Add(filename);
                savedBoards.Add(activeBoard);
            }
            SummonPopup("Saved Board!");
            // Rebuilds the manager rows and renumbers indices so the new or changed entry shows
            // its updated date.
            SyncSaveFiles();
        }
    }

    public void DeleteBoard() {
    }

    public void LoadBoard() {
        LoadBoard(managerFilenameInput.text);
    }

    public void LoadBoard(string filename) {

        if (filename.Length>0) {

            string path = saveFolder + filename + ".txt";

            // A name with no matching file is ignored and the manager stays open.
            if (File.Exists(path)) {

                Board load;
                int ind = savedBoardNames.IndexOf(filename);

                // A known name reuses its Board object, so its list position is kept; an unknown
                // name is added to both lists with the file's write time.
                if (ind >= 0) {
                    load = savedBoards[ind];
                    load.Clear();
                } else {
                    load = new Board(filename, File.GetLastWriteTime(path));
                    savedBoards.Add(load);
                    savedBoardNames.Add(filename);

                }
                string[] read = File.ReadAllLines(path);
                // Parsing replaces the board's size and squares entirely, so the Clear above is
                // only a reset before the data arrives.
                load.LoadString(read);

                activeBoard = load;
                SyncBoard();
                managerScreen.Active(false);
            }
        }
    }

    public void LoadDefault() {
        if (defaultSelected != null) {
            // The generated board becomes active without being added to the saved lists; it is
            // stored only once saved under a name.
            activeBoard = Utility.GenerateBoard(DEFAULTS[defaultSelected.index]);
            SyncBoard();
            defaultMenu.Active(false);
        }
    }

    public void SyncSaveFiles() {
        // Files are matched by name without the extension; boards already listed only get their
        // date refreshed, and none are removed here.
        string[] files = Directory.GetFiles(saveFolder,"*.txt");
        Debug.Log(files.Length);
        for (int i = 0; i<files.Length; i++) {
            string filename = Path.GetFileNameWithoutExtension(files[i]);
            int ind = savedBoardNames.IndexOf(filename);
            if (ind< 0) {
                savedBoards.Add(new Board(filename, File.GetLastWriteTime(files[i])));
                savedBoardNames.Add(filename);
            } else {
                savedBoards[ind].date = File.GetLastWriteTime(files[i]);
            }
        }

        for (int i = 0; i<savedBoards.Count; i++) {
            GUIObject savefileBox;
            GameObject obj;
            if (i < savefileBoxes.Count) {
                savefileBox = savefileBoxes[i];
                obj = savefileBox.gameObject;
            } else {
                obj = Instantiate(savefileBoxPrefab.gameObject, managerScreen.rects[1]);
                savefileBox = obj.GetComponent<GUIObject>();
                savefileBoxes.Add(savefileBox);

                // The loop variable is copied so each row's listener reports its own position.
                int ind = i;

                savefileBox.buttons[0].onClick.AddListener(delegate { ButtonClicked(ind, "S"); });
            }
            // Board.index and the row index are reset to list order on every sync, which is what
            // ButtonClicked and SaveBoard compare against.
            savedBoards[i].index = i;
            savefileBox.index = i;
            obj.SetActive(true);
            savefileBox.texts[0].SetText(savedBoards[i].name);
            savefileBox.texts[1].SetText(savedBoards[i].date.ToString());
            // Clears every selection highlight; the savefileSelected reset below matches this.
            savefileBox.images[0].gameObject.SetActive(false);
            // Rows stack downward, one row height apart.
            savefileBox.rects[0].anchoredPosition = new Vector2(0, -savefileBoxHeight * i);
        }
        for (int i = savedBoards.Count; i < savefileBoxes.Count; i++) {
            savefileBoxes[i].Active(false);
        }

        savefileSelected = null;
    }

    public override void ButtonClicked(int ind, string code) {
        // "D" marks the default menu buttons; any other code, here "S", means a save-file row.
        if (code[0] == 'D') {
            if (defaultSelected != null) {
                // Selecting a new default turns the old one white and the new one green; clicking
                // the current one again changes nothing.
                if (defaultSelected.index != ind) {
                    defaultSelected.images[0].color = Color.white;

                    defaultSelected = defaultButtons[ind];
                    defaultSelected.images[0].color = Color.green;
                }
            } else {
                defaultSelected = defaultButtons[ind];
                defaultSelected.images[0].color = Color.green;
            }
        } else {
            if (savefileSelected != null) {
                if (savefileSelected.index != ind) {
                    // The highlight is a child image that is shown or hidden rather than
                    // recoloured.
                    savefileSelected.images[0].gameObject.SetActive(false);

                    savefileSelected = savefileBoxes[ind];
                    savefileSelected.images[0].gameObject.SetActive(true);
                }
            } else {
                savefileSelected = savefileBoxes[ind];
                savefileSelected.images[0].gameObject.SetActive(true);
            }
            if (savefileSelected != null) {
                // Copies the chosen board's name into both inputs, so Save and Load act on it;
                // this also runs when the same row is clicked again.
                filenameInput.text = savedBoardNames[savefileSelected.index];
                managerFilenameInput.text = filenameInput.text;
            }
        }
    }

    /// <summary>
    /// Widgets are matched by their GameObject name, and names with no case are ignored.
    /// </summary>
    public override void AssignObjects() {

        for (int i = 0; i<objects.Count; i++) {
            GUIObject obj = objects[i];
            switch(obj.name) {
                case "SquareAddBox":
                    squareAddBox = obj;
                    break;
                case "Manager":
                    managerButton = obj;
                    break;
                case "Save":
                    saveButton = obj;
                    break;
                case "Back":
                    backButton = obj;
                    break;
                case "Clear":
                    clearButton = obj;
                    break;
                case "Default":
                    defaultButton = obj;
                    break;
                case "FilenameInput":
                    filenameInput = obj.GetComponent<TMPro.TMP_InputField>();
                    break;
                case "ManagerScreen":
                    managerScreen = obj;
                    managerScreen.Active(false);
                    // The third rect of the manager holds its filename input field.
                    managerFilenameInput = managerScreen.rects[2].GetComponent<TMPro.TMP_InputField>();

                    // Manager buttons in order: close, delete, load, and save using the manager's
                    // own filename field.
                    managerScreen.buttons[0].onClick.AddListener(delegate { OpenManager(false); });
                    managerScreen.buttons[1].onClick.AddListener(delegate { DeleteBoard(); });
                    managerScreen.buttons[2].onClick.AddListener(delegate { LoadBoard(); });
                    managerScreen.buttons[3].onClick.AddListener(delegate { SaveBoard(managerFilenameInput.text); });

                    break;
                case "DefaultMenu":
                    defaultMenu = obj;
                    defaultMenu.buttons[0].onClick.AddListener(delegate { OpenDefaultMenu(false); });
                    defaultMenu.buttons[1].onClick.AddListener(delegate { LoadDefault(); });
                    break;
                case "DefaultPrefab":
                    defaultButtonPrefab = obj;
                    // The prefab's size sets the grid spacing that OpenDefaultMenu uses; the
                    // prefab itself stays hidden and is only copied.
                    defaultButtonSize = defaultButtonPrefab.rects[0].sizeDelta;
                    defaultButtonPrefab.Active(false);
                    break;
                case "BoardSaveBar":
                    savefileBoxPrefab = obj;
                    break;
                case "SquareSelectionBox":
                    squareSelectView = obj;
                    break;
                case "OptionsBox":
                    optionsBox = obj;
                    break;
                case "Board":
                    boardView = obj;
                    // The Board widget supplies the content, square and tile parent rects as rects
                    // 1 to 3.
                    boardContent = obj.rects[1];
                    boardSquareParent = obj.rects[2];
                    boardTileParent = obj.rects[3];
                    break;
            }
        }
        
    }

}

/// <summary>
/// A grid of square data with size, name, file date and a start cell; squares stays null until a
/// sized constructor, Init or LoadString allocates it.
/// </summary>
public class Board {

    public BoardSquareInfo[,] squares;
    public int width;
    public int height;
    public string name;
    /// <summary>
    /// Default to -1 and are saved and loaded as-is with the rest of the header.
    /// </summary>
    public int starterX = -1;
    public int starterY = -1;
    /// <summary>
    /// Defaults to creation time; boards read from disk take the file's write time instead.
    /// </summary>
    public DateTime date = DateTime.Now;

    /// <summary>
    /// Position in BoardEditor's saved lists, set by SyncSaveFiles.
    /// </summary>
    public int index;

    public Board() { }
    
    public Board(int w, int h) {
        width = w;
        height = h;

        squares = new BoardSquareInfo[width, height];
        Clear();
    }

    public Board(string n, int w, int h) {
        name = n;
        width = w;
        height = h;

        squares = new BoardSquareInfo[width, height];
        Clear();
    }

    public Board(string n, DateTime d) {
        name = n;
        date = d;
    }

    public Board(string n) {
        name = n;
    }

    /// <summary>
    /// Makes a deep copy: Init allocates new cells, and each is a fresh copy of the source's type,
    /// multiplier, bonus and coordinates, not its visual square link.
    /// </summary>
    public void Overwrite(Board board) {
        width = board.width;
        height = board.height;
        starterX = board.starterX;
        starterY = board.starterY;

        Init();

        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                squares[i, j] = new BoardSquareInfo(board.squares[i, j]);
            }
        }
    }

    public void Set(int xind, int yind, BoardSquareInfo info) {
        if (xind >= 0 && xind < width && yind >= 0 && yind < height) {
            squares[xind, yind].Set(info);
        }
    }

    /// <summary>
    /// Sets the cell and its mirrors across both axes, then repeats once with x and y swapped. On a
    /// 15x15 board, (2,0) sets (2,0), (12,0), (2,14) and (12,14), then (0,2), (14,2), (0,12) and
    /// (14,12). Cells on the centre line skip the duplicate mirror, and diagonal cells skip the
    /// swap. Swapped indices that fall outside a non-square board are dropped by the bounds check.
    /// </summary>
    public void MirrorSet(int xind, int yind, BoardSquareInfo info, bool flip = true) {
        if (xind >= 0 && xind < width && yind >= 0 && yind < height) {

            int xind2 = width - xind - 1;
            int yind2 = height - yind - 1;

            squares[xind, yind].Set(info);
            if (xind2 != xind) squares[width - xind - 1, yind].Set(info);
            if (yind2 != yind) squares[xind, height - yind - 1].Set(info);
            squares[width - xind - 1, height - yind - 1].Set(info);
            if (flip && xind != yind) MirrorSet(yind, xind, info, false);
        }
    }

    public void Init(int w, int h) {
        width = w;
        height = h;
        Init();
    }

    public void Init() {
        squares = new BoardSquareInfo[width, height];

        Clear();
    }

    public void Clear() {
        // A board built with only a name has no grid yet, so there is nothing to reset.
        if (squares == null) return;
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                // Every cell is replaced with a new Plain cell at its own coordinates, which drops
                // any link to a visual square.
                squares[i, j] = new BoardSquareInfo(i, j);

            }
        }
    }

    /// <summary>
    /// Output is width, height, starterX and starterY, then one line per square in column-major
    /// order; a 15x15 board gives 4 + 225 = 229 lines.
    /// </summary>
    public string[] SaveString(){
        int squareLen = width * height;
        int topOffset = 4;
        string[] s = new string[squareLen + topOffset];

        s[0] = width.ToString();
        s[1] = height.ToString();
        s[2] = starterX.ToString();
        s[3] = starterY.ToString();

        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {

                s[topOffset] = squares[i, j].SaveString();
                topOffset++;
            }
        }

        return s;

    }

    /// <summary>
    /// Expects exactly the layout that SaveString writes, and reallocates the grid to the size
    /// given in the header before filling it in the same column-major order.
    /// </summary>
    public void LoadString(string[] list) {
        width = Int32.Parse(list[0]);
        height = Int32.Parse(list[1]);
        starterX = Int32.Parse(list[2]);
        starterY = Int32.Parse(list[3]);

        Init(width, height);

        int ind = 4;

        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                squares[i, j].LoadString(list[ind]);
                ind++;
            }
        }
    }
}

/// <summary>
/// Data for one cell: grid position, kind, multiplier and bonus, plus an optional link to the
/// BoardSquare that shows it.
/// </summary>
public class BoardSquareInfo {

    public int x;
    public int y;
    public BoardSquare square;

    public BoardSquareType type;
    public int multiplier;
    public int bonus;

    //For Instantiation
    public BoardSquareInfo() { }

    /// <summary>
    /// Copies everything except the square link.
    /// </summary>
    public BoardSquareInfo(BoardSquareInfo info) {
        type = info.type;
        multiplier = info.multiplier;
        bonus = info.bonus;
        x = info.x;
        y = info.y;
    }

    public BoardSquareInfo(int xval, int yval) {
        x = xval;
        y = yval;
        type = BoardSquareType.Plain;
    }

    public BoardSquareInfo(string str) {
        LoadString(str);
    }

    public BoardSquareInfo(BoardSquareType t, int mult, int bon) {
        type = t;
        multiplier = mult;
        bonus = bon;
    }

    /// <summary>
    /// Copies only the scoring fields, so the cell keeps its own position and visual link.
    /// </summary>
    public void Set(BoardSquareInfo info) {
        type = info.type;
        multiplier = info.multiplier;
        bonus = info.bonus;
    }

    public string SaveString() {
        // For example, MultiplyWord with multiplier 3 and bonus 0 is written as "2_3_0".
        return ((int)type) + "_" + multiplier + "_" + bonus;
    }

    public void LoadString(string str) {

        string[] splitStr = str.Split('_');
        // A string with fewer than three parts leaves the fields unchanged.
        if (splitStr.Length >= 3) {
            type = (BoardSquareType)Int32.Parse(splitStr[0]);
            multiplier = Int32.Parse(splitStr[1]);
            bonus = Int32.Parse(splitStr[2]);
        }
    }
}

public enum BoardSquareType {
    Plain,
    MultiplyLetter,
    MultiplyWord
}
