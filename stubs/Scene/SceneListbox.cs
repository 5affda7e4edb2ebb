// Part of the stand-in for WordCrow's Unity scene: the Listbox Manager.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    private static readonly string[] ListboxSelectionButtons = { "Load", "Rename", "Quick", "Quiz", "Delete", "Settings", "Add" };

    private static void ListboxManagerObjects(Transform root)
    {
        GUIObject header = Ui.Gui("Header", root, 1200, 80);
        header.texts = new TextMeshProUGUI[] { Ui.Text("Text", header.transform) };

        GUIObject listboxes = Ui.Gui("ListboxParent", root, 1920, 1000);
        GUIObject view = Ui.Gui("ListboxView", listboxes.transform, 1200, 700);
        view.rects = new RectTransform[] { view.rects[0], Ui.Rect("Content", view.transform, 1200, 0) };
        GUIObject bar = Ui.Gui("ListboxBar", view.rects[1], 1200, 80, true);
        bar.texts = new TextMeshProUGUI[] { Ui.Text("Name", bar.transform), Ui.Text("Time", bar.transform) };
        bar.buttons = new Button[] { bar.gameObject.AddComponent<Button>() };

        // Selection: the buttons for a selected listbox; SaveButtons: for the word list being saved.
        GUIObject buttons = Ui.Gui("ButtonParent", listboxes.transform, 1920, 200);
        RectTransform selection = Ui.Rect("Selection", buttons.transform, 1200, 60);
        RectTransform save = Ui.Rect("SaveButtons", buttons.transform, 200, 60);
        buttons.rects = new RectTransform[] { buttons.rects[0], selection, save, (RectTransform)Ui.Input("NameInput", buttons.transform).transform };
        buttons.texts = new TextMeshProUGUI[] { Ui.Text("Warning", buttons.transform) };
        Button[] all = new Button[ListboxSelectionButtons.Length + 2];
        all[0] = Ui.Button("Save", save, "Save");
        all[1] = Ui.Button("Back", buttons.transform, "Back");
        for (int i = 0; i < ListboxSelectionButtons.Length; i++)
        {
            all[i + 2] = Ui.Button(ListboxSelectionButtons[i], selection, ListboxSelectionButtons[i]);
        }
        buttons.buttons = all;

        GUIObject settings = Ui.Gui("SettingsParent", root, 1920, 1000);
        settings.texts = new TextMeshProUGUI[] { Ui.Text("Warning", settings.transform) };
        Ui.InputGui("CorrectHeader", settings.transform, true, "correct_correct", "correct_rank");
        Ui.InputGui("WrongHeader", settings.transform, true, "wrong_wrong", "wrong_rank");
        Ui.InputGui("ScoreHeader", settings.transform, true, "score_hour", "score_score");
        Ui.InputGui("ScoreZeroHeader", settings.transform, true, "scorezero");
        GUIObject ranks = Ui.Gui("RankHeader", settings.transform, 1200, 300);
        GUIObject rankBar = Ui.Gui("RankBar", ranks.transform, 600, 60);
        rankBar.texts = new TextMeshProUGUI[] { Ui.Text("Caption", rankBar.transform) };
        rankBar.rects = new RectTransform[] { rankBar.rects[0], (RectTransform)Ui.Input("Score", rankBar.transform, true).transform };
        GUIObject reset = Ui.Gui("ResetHeader", settings.transform, 600, 60);
        Ui.ButtonGui("Noyes", reset.transform, "No");
        Ui.ButtonGui("SettingsBack", settings.transform, "Back");
        Ui.ButtonGui("SettingsSave", settings.transform, "Save");
    }
}
