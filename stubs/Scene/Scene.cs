// Stand-in for WordCrow's Unity scene, which is not written as a scene file: creates in code the
// objects the scene holds, with just what the scripts look up, measure or bind: the WordCrow object
// with its Wordbank, the layers, the 17 apps with their resizers and GUIObjects, and the prefabs.
using System;
using UnityEngine;

public static partial class Scene
{
    public static WordCrow Build()
    {
        RectTransform canvas = Ui.Rect("Canvas", null, 1920, 1080);
        RectTransform layerApp = Ui.Rect("LayerApp", canvas, 1920, 1080);
        RectTransform layerGames = Ui.Rect("LayerGames", canvas, 1920, 1080);
        RectTransform layerFocusedApp = Ui.Rect("LayerFocusedApp", canvas, 1920, 1080);
        RectTransform layerOverlay = Ui.Rect("LayerOverlay", canvas, 1920, 1080);
        RectTransform layerFocusedOverlay = Ui.Rect("LayerFocusedOverlay", canvas, 1920, 1080);
        RectTransform layerDialog = Ui.Rect("LayerDialog", canvas, 1920, 1080);

        // Prefabs are assets, not part of the running scene: they wait in an inactive object.
        GameObject assets = new GameObject("Assets", typeof(RectTransform));
        assets.SetActive(false);

        // Unity runs Awake and OnEnable inside AddComponent when the object is active, so they see
        // the fields set below still empty, unlike in a loaded scene, which fills them first.
        WordCrow crow = new GameObject("WordCrow", typeof(RectTransform)).AddComponent<WordCrow>();
        crow.wordbank = Ui.Rect("Wordbank", crow.transform).gameObject.AddComponent<Wordbank>();
        crow.wordbank.wordCrow = crow;
        crow.layerApp = layerApp;
        crow.layerGames = layerGames;
        crow.layerFocusedApp = layerFocusedApp;
        crow.layerOverlay = layerOverlay;
        crow.layerFocusedOverlay = layerFocusedOverlay;
        crow.layerDialog = layerDialog;
        crow.correctIcon = new Sprite { name = "CorrectIcon" };
        crow.wrongIcon = new Sprite { name = "WrongIcon" };
        crow.skipIcon = new Sprite { name = "SkipIcon" };
        crow.searchFilterPrefab = SearchFilterPrefab(assets.transform);
        crow.dragTilePrefab = DragTilePrefab(assets.transform);
        crow.consPrefab = Ui.Image("UnderConstruction", assets.transform).gameObject;

        crow.dbManager = App<DBManager>(layerApp, DBManagerObjects);
        crow.wordbank.dbManager = crow.dbManager;
        crow.crowsNest = App<CrowsNest>(layerApp, CrowsNestObjects);
        crow.quizzer = App<Quizzer>(layerApp, QuizzerObjects);
        crow.listboxManager = App<ListboxManager>(layerApp, ListboxManagerObjects);
        crow.dictionary = App<Dictionary>(layerApp, DictionaryObjects);
        crow.scoresheet = App<Scoresheet>(layerApp, ScoresheetObjects);
        crow.wordJudge = App<WordJudge>(layerApp, WordJudgeObjects);
        crow.digitalClock = App<DigitalClock>(layerApp, DigitalClockObjects);
        crow.digitalClock.verticalResizerRotated = Ui.Rect("VerticalRotated", crow.digitalClock.verticalResizer, 1920, 1080);
        crow.quizSettings = App<QuizSettings>(layerOverlay, QuizSettingsObjects);
        crow.wordViewer = App<WordViewer>(layerOverlay, WordViewerObjects);
        crow.progressDialog = App<ProgressDialog>(layerDialog, ProgressDialogObjects);
        // Not offered by the program: their object and resizers only.
        crow.tilebagEditor = App<TilebagEditor>(layerOverlay, null);
        crow.boardEditor = App<BoardEditor>(layerOverlay, null);
        crow.lostSlotLots = App<LostSlotLots>(layerGames, null);
        crow.chesswords = App<Chesswords>(layerGames, null);
        crow.gridlock = App<Gridlock>(layerGames, null);
        crow.wordBoard = App<WordBoard>(layerGames, null);
        return crow;
    }

    // An app: its object, named after its class, with a horizontal and a vertical resizer;
    // its GUIObjects go under the horizontal one, which the 1920x1080 screen uses.
    private static T App<T>(Transform layer, Action<Transform> objects) where T : App, new()
    {
        RectTransform rect = Ui.Rect(typeof(T).Name, layer, 1920, 1080);
        // Here too Awake runs before the resizers below are set.
        T app = rect.gameObject.AddComponent<T>();
        app.horizontalResizer = Ui.Rect("Horizontal", rect, 1920, 1080);
        app.verticalResizer = Ui.Rect("Vertical", rect, 1080, 1920);
        app.activateOnStart = new GameObject[0];
        objects?.Invoke(app.horizontalResizer);
        return app;
    }

    private static GameObject DragTilePrefab(Transform assets)
    {
        RectTransform rect = Ui.Rect("DragTile", assets, 100, 100);
        DragTile tile = rect.gameObject.AddComponent<DragTile>();
        tile.rect = rect;
        tile.image = rect.gameObject.AddComponent<UnityEngine.UI.Image>();
        tile.letterText = Ui.Text("Letter", rect);
        tile.numberText = Ui.Text("Number", rect);
        return rect.gameObject;
    }
}
