/*
 * Drives the tools reached from the Crow's Nest: the active-database label, the Word Judge, the
 * Scoresheet with its rows and tile tracker, and the Dictionary with its edits, history and edit
 * files. The private helpers at the bottom type into these screens and read them back. The
 * scoresheet helpers sort rows by their anchored y position, so the test sees them in the order
 * the screen shows them.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToolsTests
{
    /// <summary>
    /// The verdicts the Word Judge shows, compared whole.
    /// </summary>
    private const string Valid = "Yes, this play is valid!";
    private const string Invalid = "Sorry, this play is invalid.";

    [Fact]
    public void CrowsNestShowsTheActiveDatabaseAndOpensEachApp()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "DOG");
        s.Driver.Click("CrowsNestButton");
        // The label breaks over two lines, and the name is the database just created.
        Assert.Equal(("Active\nDatabase", "Words"), (s.Text("ActiveDB/Label"), s.Text("ActiveDB/Name")));
        // The hint is not shown when a database is active.
        Assert.False(s.Shows("ActiveDB/Hint"));

        // These open over the nest; the Database Manager takes its place.
        foreach ((string app, string screen) in new[] { ("Quizzer", "QuizSettings"), ("Word Judge", "WordJudge"), ("Dictionary", "Dictionary"), ("Listbox Manager", "ListboxManager") })
        {
            s.Driver.Click(s.Labelled("AppButton(Clone)", app));
            Assert.True(s.Shows(screen) && s.Shows("CrowsNest"), app);
        }
        // The Database Manager closes the nest and every tool opened over it.
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Database Manager"));
        Assert.True(s.Shows("DBList/CreateDBButton"));
        Assert.False(s.Shows("CrowsNest") || s.Shows("WordJudge") || s.Shows("ListboxManager"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void WithAListboxActiveTheNestShowsItAndTheJudgeChecksItsWords()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "DOG");
        // Saves the viewed words as a listbox named Box.
        s.Driver.Click("DBBar(Clone)/View");
        s.Driver.Click("ListboxButton");
        s.Driver.Type("ButtonParent/NameInput", "Box");
        s.Driver.Click("SaveButtons/Save");
        s.WaitFor(() => s.Shows("ListboxBar(Clone)"));

        // At the next start no database is loaded: the loaded listbox is all there is.
        s.Start();
        s.Driver.Click("DBList_Listbox");
        s.Driver.Click("ListboxBar(Clone)");
        s.Driver.Click("Selection/Load");
        // Loading the listbox opens the word view, so the test waits for its back button.
        s.WaitFor(() => s.Shows("ViewBackButton"));
        s.Driver.Click("ViewBackButton");
        s.Driver.Click("CrowsNestButton");
        Assert.Equal(("Active\nListbox", "Box"), (s.Text("ActiveDB/Label"), s.Text("ActiveDB/Name")));
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Word Judge"));
        // Lower-case input is judged against the listbox's words.
        Assert.Equal(Valid, Judge(s, "dog"));
        Assert.Equal(Invalid, Judge(s, "cow"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void WordJudgeTellsWhetherThePlayIsValidAndFadesTheVerdictInAndOut()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "DOG");
        s.Driver.Click("CrowsNestButton");
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Word Judge"));
        s.Driver.Type("WordInput", "cat");
        s.Driver.Click("CheckButton");
        Image screen = s.Driver.Find("ResultScreen").GetComponent<Image>();
        // Right after the check the verdict screen is partly faded in, and its Close button is not
        // there yet.
        Assert.InRange(screen.color.a, 0.01f, 0.99f);
        Assert.False(s.Shows("ResultScreen/Close"));
        s.Driver.Wait(0.5f);
        // Half a second later it is fully shown, and green for a valid play.
        Assert.Equal((1f, Color.green), (screen.color.a, screen.color));
        // The words are shown in upper case.
        Assert.Equal(("CAT", Valid), (s.Text("ResultScreen/Words"), s.Text("ResultScreen/Verdict")));
        s.Driver.Click("ResultScreen/Close");
        // Closing fades the screen out again, and after half a second it is gone.
        Assert.InRange(screen.color.a, 0.01f, 0.99f);
        s.Driver.Wait(0.5f);
        Assert.False(s.Shows("ResultScreen"));

        // Several words, a line each: valid only when every one is.
        Assert.Equal(Invalid, Judge(s, "cats"));
        Assert.Equal(Valid, Judge(s, "cat\ndog"));
        Assert.Equal(Invalid, Judge(s, "cat\ndogs"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ScoresheetRowsAreAddedDeletedRenumberedAndCleared()
    {
        using Session s = new Session();
        s.Start();
        s.Driver.Click("CrowsNestButton");
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Scoresheet"));
        // The sheet starts with rows numbered 1 to 20 on both sides.
        Assert.Equal(Counting(20), Numbers(s));
        Assert.Equal((20, 20), (s.Driver.FindAll("LeftBoxes/MoveBox(Clone)").Count, s.Driver.FindAll("RightBoxes/MoveBox(Clone)").Count));
        // Each of the three add buttons adds a whole row, so both the numbers and the right side
        // reach 23.
        s.Driver.Click("LeftBoxes/MoveBoxAdd");
        s.Driver.Click("NumberBoxAdd");
        s.Driver.Click("RightBoxes/MoveBoxAdd(Clone)");
        Assert.Equal(Counting(23), Numbers(s));
        Assert.Equal(23, s.Driver.FindAll("RightBoxes/MoveBox(Clone)").Count);

        s.Driver.Type("LeftBoxes/MoveBox(Clone)/Move[1]", "ZAX");
        s.Driver.Type("LeftBoxes/MoveBox(Clone)/Move[2]", "QI");
        // In delete mode the button reads Cancel, and every row gets a Delete button.
        s.Driver.Click("DeleteRowButton");
        Assert.Equal("Cancel", s.Text("DeleteRowButton"));
        Assert.Equal(23, s.Driver.FindAll("NumberBox(Clone)/Delete").Count);
        // The row typed ZAX is deleted, so the row holding QI becomes the second from the top and
        // the numbers close up to 22.
        s.Driver.Click("NumberBox(Clone)/Delete[1]");
        Assert.Equal(Counting(22), Numbers(s));
        Assert.Equal("QI", Row(s, "LeftBoxes", 1)[1]);
        // A row added again comes last and empty; adding ends the deleting.
        s.Driver.Click("NumberBoxAdd");
        Assert.Equal(Counting(23), Numbers(s));
        // The new row comes last, numbered 23, with an empty move field.
        Assert.Equal("", Row(s, "LeftBoxes", 22)[1]);
        Assert.Equal("Delete\nRow", s.Text("DeleteRowButton"));
        Assert.False(s.Shows("NumberBox(Clone)/Delete"));

        // Header, final score, info, notes and move fields, all of which Clear must empty.
        string[] fields = { "LeftName/Input", "RightName/Input", "LeftFinal/Extra", "LeftFinal/Penalty", "LeftFinal/Total", "RightFinal/Extra", "RightFinal/Penalty",
            "RightFinal/Total", "InfoBox/Tourney", "InfoBox/Date", "InfoBox/Round", "Notes/Notes", "LeftBoxes/MoveBox(Clone)/Rack[22]", "RightBoxes/MoveBox(Clone)/Total[3]" };
        foreach (string field in fields)
        {
            s.Driver.Type(field, "7");
        }
        s.Driver.Click("ClearButton");
        Assert.All(fields, field => Assert.Equal("", s.Text(field)));
        // Clear also empties the move fields typed earlier.
        Assert.Equal("", Row(s, "LeftBoxes", 1)[1]);

        // With every row deleted, the add buttons move up to the top of the sheet.
        s.Driver.Click("DeleteRowButton");
        // Each Delete click removes one row, so the loop runs until no rows are left.
        while (s.Shows("NumberBox(Clone)/Delete"))
        {
            s.Driver.Click("NumberBox(Clone)/Delete");
        }
        Assert.Empty(Numbers(s));
        // With no rows left, the add button sits at the top of the sheet.
        Assert.Equal(Vector2.zero, ((RectTransform)s.Driver.Find("NumberBoxAdd").transform).anchoredPosition);
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ScoresheetTracksTheTilesAndOpensTheJudgeAndTheNest()
    {
        using Session s = new Session();
        s.Start();
        s.Driver.Click("CrowsNestButton");
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Scoresheet"));
        List<string> tiles = s.Driver.FindAll("Tiles/TilePrefab(Clone)").ConvertAll(t => t.GetComponentInChildren<TMP_Text>().text);
        Assert.Equal(100, tiles.Count);
        // The 100 tiles include 9 A, 12 E, 1 Z and 2 blanks.
        Assert.Equal((9, 12, 1, 2), (tiles.FindAll(t => t == "A").Count, tiles.FindAll(t => t == "E").Count, tiles.FindAll(t => t == "Z").Count, tiles.FindAll(t => t == "?").Count));
        TMP_Text tile = s.Driver.Find("Tiles/TilePrefab(Clone)[30]").GetComponentInChildren<TMP_Text>();
        // Clicking a tile dims it to a quarter alpha, and a second click restores it.
        s.Driver.Click("Tiles/TilePrefab(Clone)[30]");
        Assert.Equal(0.25f, tile.color.a);
        s.Driver.Click("Tiles/TilePrefab(Clone)[30]");
        Assert.Equal(1f, tile.color.a);
        s.Driver.Click("Tiles/TilePrefab(Clone)[30]");
        // Clear brings back a tile that was dimmed.
        s.Driver.Click("ClearButton");
        Assert.Equal(1f, tile.color.a);

        s.Driver.Click("JudgeButton");
        // The judge opens over the scoresheet.
        Assert.True(s.Shows("WordJudge") && s.Shows("Scoresheet"));
        // The Nest button returns to the nest and closes both tools.
        s.Driver.Click("NestButton");
        Assert.True(s.Shows("CrowsNest"));
        Assert.False(s.Shows("Scoresheet") || s.Shows("WordJudge"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void DictionaryEditsAreCountedAndSavedIntoTheDatabase()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "DOG", "ACT");
        OpenDictionary(s);
        // No badge is shown before any edit.
        Assert.False(s.Shows("EditsButton/Badge"));
        s.Driver.Type("WordInputBG", "cat");
        // The typed word is shown in upper case, with CAT's empty saved definition and tag.
        Assert.Equal(("CAT", "", ""), Fields(s));
        s.Driver.Type("DefInputBG", "a small pet");
        s.Driver.Type("TagInputBG", "animal");
        // Editing both the definition and the tag of one word counts as one edited word.
        Assert.Equal("1 words edited", s.Text("SaveButton/Edited"));
        Assert.True(s.Shows("EditsButton/Badge"));
        // The underscore, the files' separator, is dropped.
        Edit(s, "dog", "a hound_");
        Assert.Equal(("DOG", "a hound", ""), Fields(s));
        Assert.Equal("2 words edited", s.Text("SaveButton/Edited"));
        // An unknown word: both fields empty and shut.
        s.Driver.Type("WordInputBG", "cow");
        Assert.Equal(("COW", "", ""), Fields(s));
        s.Driver.Type("DefInputBG", "moo");
        // Typing into a field that takes no input is reported on the session's Output, not thrown.
        Assert.Contains("the input field at DefInputBG takes no typing", s.Output.ToString());

        s.Driver.Click("SaveButton");
        // The save is not written at once, so the test waits until the file holds the new
        // definition.
        s.WaitFor(() => File.ReadAllText(s.Data("Databases", "Words", "words03.txt")).Contains("a small pet"));
        // Starting again and loading the database shows that the edits were saved into
        // words03.txt.
        s.Start();
        s.Driver.Click("DBBar(Clone)/Load");
        s.WaitFor(() => s.Shows("DBBar(Clone)/View"));
        OpenDictionary(s);
        s.Driver.Type("WordInputBG", "cat");
        Assert.Equal(("CAT", "a small pet", "animal"), Fields(s));
        s.Driver.Type("WordInputBG", "dog");
        Assert.Equal(("DOG", "a hound", ""), Fields(s));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void DictionaryHistoryLoadsAndDeletesEdits()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "DOG");
        OpenDictionary(s);
        Edit(s, "cat", "a pet");
        Edit(s, "dog", "a hound");
        s.Driver.Click("EditsButton");
        // The edits appear on the pages in the order they were made.
        Assert.Equal(("CAT", "a pet"), (s.Text("LeftPage/EntryBox(Clone)/WordRect/Word"), s.Text("LeftPage/EntryBox(Clone)/DefRect/Def")));
        Assert.Equal(("DOG", "a hound"), (s.Text("RightPage/EntryBox(Clone)/WordRect/Word"), s.Text("RightPage/EntryBox(Clone)/DefRect/Def")));
        // Load on CAT's edit, with DOG shown, shows CAT in every field.
        s.Driver.Click("LeftPage/EntryBox(Clone)/Load");
        Assert.False(s.Shows("HistoryBG"));
        // The tag is empty because this edit set none.
        Assert.Equal(("CAT", "a pet", ""), Fields(s));

        // Deleting the shown word's edit brings back its saved text; the other moves to the first page.
        s.Driver.Click("EditsButton");
        s.Driver.Click("LeftPage/EntryBox(Clone)/Delete");
        // CAT's saved definition is empty, so that is what comes back.
        Assert.Equal("", s.Text("DefInputBG/Input"));
        Assert.Equal("1 words edited", s.Text("SaveButton/Edited"));
        // One edit is left, and it has moved to the left page.
        Assert.Single(s.Driver.FindAll("EntryBox(Clone)"));
        Assert.Equal("DOG", s.Text("LeftPage/EntryBox(Clone)/WordRect/Word"));
        s.Driver.Click("HistoryBG/Close");

        // With a word typed that is not in the database, Load still loads the edit.
        s.Driver.Type("WordInputBG", "cow");
        s.Driver.Click("EditsButton");
        s.Driver.Click("LeftPage/EntryBox(Clone)/Load");
        Assert.False(s.Shows("HistoryBG"));
        Assert.Equal(("DOG", "a hound", ""), Fields(s));

        // Typed back to its saved text, a word is no longer edited.
        Edit(s, "dog", "");
        Assert.False(s.Shows("SaveButton/Edited") || s.Shows("EditsButton/Badge"));
        s.Driver.Click("EditsButton");
        // The history has no entries left.
        Assert.Empty(s.Driver.FindAll("EntryBox(Clone)"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void DictionaryEditsGoToAFileAndComeBackFromIt()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "DOG");
        OpenDictionary(s);
        Edit(s, "cat", "a pet", "animal");
        Edit(s, "dog", "a hound");
        string file = Path.Combine(s.Dir, "edits.txt");
        s.Driver.Click("SaveFileButton");
        s.Driver.Pick(file);
        s.WaitFor(() => s.Text("ProgressDialog/Title") == "Your text file has been saved!");
        // The file holds a header line, the number of edits, then one word_definition_tag line for
        // each edit.
        Assert.Equal(new[] { "#-WordCrowDict", "2", "CAT_a pet_animal", "DOG_a hound_" }, File.ReadAllLines(file));

        // Next start, the edits unsaved: a file without the first line is ignored; the saved file brings them back.
        s.Start();
        s.Driver.Click("DBBar(Clone)/Load");
        s.WaitFor(() => s.Shows("DBBar(Clone)/View"));
        OpenDictionary(s);
        s.Driver.Type("WordInputBG", "cat");
        Assert.Equal(("CAT", "", ""), Fields(s));
        s.Driver.Click("LoadFileButton");
        // This file lacks the header line; after a second it has loaded nothing and no edits are
        // counted.
        s.Driver.Pick(s.File("plain.txt", "2", "CAT_x_y", "DOG_z_"));
        s.Driver.Wait(1);
        Assert.Equal(("CAT", "", ""), Fields(s));
        Assert.Equal("", s.Text("SaveButton/Edited"));
        s.Driver.Click("LoadFileButton");
        s.Driver.Pick(file);
        // The saved file restores both edits, with CAT's tag among them.
        s.WaitFor(() => s.Text("ProgressDialog/Title") == "Loaded the selected file!");
        Assert.Equal(("CAT", "a pet", "animal"), Fields(s));
        Assert.Equal("2 words edited", s.Text("SaveButton/Edited"));
        Assert.Empty(Debug.exceptions);
    }

    private static void OpenDictionary(Session s)
    {
        // The nest button has to be on screen for this.
        s.Driver.Click("CrowsNestButton");
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Dictionary"));
    }

    private static void Edit(Session s, string word, string definition, string tag = null)
    {
        s.Driver.Type("WordInputBG", word);
        s.Driver.Type("DefInputBG", definition);
        // Without a tag, the tag field is left untouched.
        if (tag != null) s.Driver.Type("TagInputBG", tag);
    }

    // The Dictionary's word, definition and tag fields.
    private static (string, string, string) Fields(Session s)
    {
        return (s.Text("WordInputBG/Input"), s.Text("DefInputBG/Input"), s.Text("TagInputBG/Input"));
    }

    // Types the play into the Word Judge, checks it and closes the verdict, which it gives back.
    private static string Judge(Session s, string play)
    {
        s.Driver.Type("WordInput", play);
        s.Driver.Click("CheckButton");
        // Close only appears once the verdict has faded in.
        s.WaitFor(() => s.Shows("ResultScreen/Close"));
        string verdict = s.Text("ResultScreen/Verdict");
        s.Driver.Click("ResultScreen/Close");
        // Waits until the screen has faded out, so the next check starts on a clear screen.
        s.WaitFor(() => !s.Shows("ResultScreen"));
        return verdict;
    }

    // The scoresheet's row numbers, top down as the screen shows them.
    private static List<string> Numbers(Session s)
    {
        return TopDown(s, "Numbers/NumberBox(Clone)").ConvertAll(row => row.GetComponentInChildren<TMP_Text>().text);
    }

    // The input fields of the N-th row from the top on that side.
    private static string[] Row(Session s, string side, int n)
    {
        // Reads every input field of that row in child order; the tests use index 1, the move
        // field.
        return System.Array.ConvertAll(TopDown(s, side + "/MoveBox(Clone)")[n].GetComponentsInChildren<TMP_InputField>(), input => input.text);
    }

    private static List<GameObject> TopDown(Session s, string path)
    {
        List<GameObject> rows = s.Driver.FindAll(path);
        // Sorts from the highest anchored y to the lowest, so the list follows the screen top down
        // rather than the order in which FindAll returns them.
        rows.Sort((a, b) => ((RectTransform)b.transform).anchoredPosition.y.CompareTo(((RectTransform)a.transform).anchoredPosition.y));
        return rows;
    }

    private static List<string> Counting(int rows)
    {
        List<string> numbers = new List<string>();
        // Gives "1" up to the row count; with 0 rows the list is empty.
        for (int i = 1; i <= rows; i++)
        {
            numbers.Add(i.ToString());
        }
        return numbers;
    }
}
