/*
 * End-to-end tests cover listboxes, which are word lists saved as files under the Listboxes data
 * folder. Each test builds a database, saves or edits listboxes through the UI, then checks the
 * file's lines and the bars listed. A listbox file opens with two lines: eight settings fields,
 * then ten rank scores. Word lines of 17 underscore-separated fields and alphagram lines of words
 * joined by * follow. Private helpers wrap the repeated UI steps and read files back, and the last
 * Fact calls Listbox and Word directly to trace how answers and elapsed hours move rank and score.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static DatabaseSteps;

public class ListboxTests
{
    [Fact]
    public void SaveFromASearchResultWritesStatsRanksAndEveryAnagramAndListsTheListbox()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "ACT", "TAC", "DOG", "GOD");
        s.Driver.Click("DBBar(Clone)/View");
        // C?? matches CAT alone among the five words, and Words: 1 confirms the search result
        // before saving.
        Search(s, ("Pattern", null, "C??"));
        Assert.Equal("Words: 1", s.Text("WordText"));
        SaveListbox(s, "Cats");

        string[] lines = File.ReadAllLines(s.Data("Listboxes", "Cats.txt"));
        Assert.Equal("1_1_1_1_1_1_1_False", lines[0]);
        Assert.Equal("72_96_120_144_168_192_216_240_360_480", lines[1]);
        // The listbox still gets every anagram of CAT. The ACT line splits on * into six parts,
        // three words with a value each, and the word lines are ACT, CAT and TAC.
        Assert.Contains(lines, line => line.StartsWith("ACT_") && line.Split('*').Length == 6);
        Assert.Equal(new[] { "ACT", "CAT", "TAC" }, WordLines(s, "Cats"));
        Assert.Equal("Cats", s.Text("ListboxBar(Clone)/Name"));
        Assert.True(DateTime.TryParse(s.Text("ListboxBar(Clone)/Time"), out _));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AnEmptyNameIsRefusedAndANameInUseIsOverwrittenOnTheSecondSave()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "ACT", "DOG");
        s.Driver.Click("DBBar(Clone)/View");
        // With no search, the table holds all three words, so the first save writes all three.
        s.Driver.Click("ListboxButton");
        s.Driver.Type("NameInput", "");
        s.Driver.Click("Save");
        Assert.Equal("Name cannot be empty.", s.Text("ButtonParent/Warning"));
        // An empty name is refused before any file is written.
        Assert.Empty(Directory.GetFiles(s.Data("Listboxes")));
        SaveListbox(s, "Box");

        s.Driver.Click("ButtonParent/Back");
        Search(s, ("Pattern", null, "C??"));
        s.Driver.Click("ListboxButton");
        s.Driver.Type("NameInput", "Box");
        s.Driver.Click("Save");
        // The first Save on a taken name only warns, and the file keeps its three words until Save
        // is clicked again.
        Assert.StartsWith("Warning: this will overwrite", s.Text("ButtonParent/Warning"));
        s.Driver.Wait(1);
        Assert.Equal(new[] { "ACT", "CAT", "DOG" }, WordLines(s, "Box"));
        s.Driver.Click("Save");
        // The second Save overwrites Box with the C?? result, ACT and CAT, and adds no second bar.
        s.WaitFor(() => WordLines(s, "Box").Length == 2);
        Assert.Equal(new[] { "ACT", "CAT" }, WordLines(s, "Box"));
        Assert.Single(s.Driver.FindAll("ListboxBar(Clone)"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void LoadAfterARestartShowsTheListboxWordsWithTheirStats()
    {
        using Session s = new Session();
        s.Start();
        // In the database CATS is the first word of length 4; in the listbox it is the second word starting with C.
        s.CreateDatabase("Words", "ACT", "CAT", "ACTS", "CATS", "SCAT", "DOG");
        s.Driver.Click("DBBar(Clone)/View");
        SaveListbox(s, "Box");
        string file = s.Data("Listboxes", "Box.txt");
        // WithStats rewrites the CATS line's seen, right, rank and score fields in the file, so
        // the loaded table can only show them by reading the listbox file.
        File.WriteAllLines(file, File.ReadAllLines(file).Select(line => line.StartsWith("CATS_") ? WithStats(line, 4, 3, 2, 120) : line));

        s.Start();
        s.Driver.Click("DBList_Listbox");
        SelectBar(s, "Box");
        s.Driver.Click("Selection/Load");
        s.WaitFor(() => s.Text("ViewTitle") == "Listbox - Box" && Column(s, "Word").Length == 6);
        Assert.Empty(Debug.exceptions);
        // The rows are sorted before comparing, so the check does not depend on display order.
        Assert.Equal(new[] { "ACT", "ACTS", "CAT", "CATS", "DOG", "SCAT" }, Column(s, "Word").OrderBy(w => w));
        Assert.Equal(("4", "3", "2", "120"), (Cell(s, "CATS", "# Seen"), Cell(s, "CATS", "# Right"), Cell(s, "CATS", "Rank"), Cell(s, "CATS", "Score")));
        // SCAT was left untouched, so it keeps rank 0 and its alphagram ACST.
        Assert.Equal(("ACST", "0"), (Cell(s, "SCAT", "Alpha"), Cell(s, "SCAT", "Rank")));
    }

    [Fact]
    public void RenameMovesTheFileAndTheBarButNotOntoANameInUse()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT");
        s.Driver.Click("DBBar(Clone)/View");
        SaveListbox(s, "Box");
        SaveListbox(s, "Pen");
        // Box's lines are kept to show that the rename moves the content unchanged.
        string[] saved = File.ReadAllLines(s.Data("Listboxes", "Box.txt"));

        SelectBar(s, "Box");
        s.Driver.Type("NameInput", "Pen");
        s.Driver.Click("Selection/Rename");
        Assert.Equal("This name is already in use. Can't rename to that, sorry", s.Text("ButtonParent/Warning"));
        // Renaming onto Pen is refused, and Box.txt stays in place.
        Assert.True(File.Exists(s.Data("Listboxes", "Box.txt")));

        s.Driver.Type("NameInput", "Cat");
        s.Driver.Click("Selection/Rename");
        Assert.False(File.Exists(s.Data("Listboxes", "Box.txt")));
        Assert.Equal(saved, File.ReadAllLines(s.Data("Listboxes", "Cat.txt")));
        Assert.Equal(new[] { "Cat", "Pen" }, BarNames(s));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void DeleteTakesThreeClicksWithinASecond()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT");
        s.Driver.Click("DBBar(Clone)/View");
        SaveListbox(s, "Box");
        SelectBar(s, "Box");
        // Two clicks, a 1.1-second pause, then three clicks each 1.1 seconds apart. Neither run is
        // three clicks within a second, so Box survives.
        s.Driver.Click("Selection/Delete");
        s.Driver.Click("Selection/Delete");
        s.Driver.Wait(1.1f);
        for (int i = 0; i < 3; i++)
        {
            s.Driver.Click("Selection/Delete");
            s.Driver.Wait(1.1f);
        }
        Assert.True(File.Exists(s.Data("Listboxes", "Box.txt")));
        Assert.Equal(new[] { "Box" }, BarNames(s));

        // Three clicks with no wait between them delete the file, remove the bar and close the
        // Selection panel.
        for (int i = 0; i < 3; i++)
        {
            s.Driver.Click("Selection/Delete");
        }
        Assert.False(File.Exists(s.Data("Listboxes", "Box.txt")));
        Assert.Empty(BarNames(s));
        Assert.False(s.Shows("Selection"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void SettingsShowAreSavedInTheFirstTwoLinesAndShowAfterARestart()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT");
        s.Driver.Click("DBBar(Clone)/View");
        SaveListbox(s, "Box");
        string[] words = File.ReadAllLines(s.Data("Listboxes", "Box.txt")).Skip(2).ToArray();
        OpenSettings(s, "Box");
        Assert.Equal(new[] { "1", "1", "1", "1", "1", "1", "1" }, SettingsInputs.Select(s.Text));
        Assert.Equal(("72", "480", "No"), (s.Text("RankBar(Clone)/Score[0]"), s.Text("RankBar(Clone)/Score[9]"), s.Text("Noyes")));

        for (int i = 0; i < SettingsInputs.Length; i++)
        {
            s.Driver.Type(SettingsInputs[i], (i + 2).ToString());
        }
        s.Driver.Type("RankBar(Clone)/Score[0]", "10");
        s.Driver.Type("RankBar(Clone)/Score[9]", "990");
        s.Driver.Click("Noyes");
        s.Driver.Click("SettingsSave");
        s.WaitFor(() => File.ReadAllLines(s.Data("Listboxes", "Box.txt"))[0] == "2_3_4_5_6_7_8_True");
        string[] lines = File.ReadAllLines(s.Data("Listboxes", "Box.txt"));
        Assert.Equal("10_96_120_144_168_192_216_240_360_990", lines[1]);
        // Saving settings rewrites only the first two lines, and the word lines stay as they were.
        Assert.Equal(words, lines.Skip(2));

        s.Start();
        OpenSettings(s, "Box");
        Assert.Equal(new[] { "2", "3", "4", "5", "6", "7", "8" }, SettingsInputs.Select(s.Text));
        Assert.Equal(("10", "990", "Yes"), (s.Text("RankBar(Clone)/Score[0]"), s.Text("RankBar(Clone)/Score[9]"), s.Text("Noyes")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AnEmptyOrNegativeSettingIsRevertedWithTheWarningAndNothingIsSaved()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT");
        s.Driver.Click("DBBar(Clone)/View");
        SaveListbox(s, "Box");
        string[] saved = File.ReadAllLines(s.Data("Listboxes", "Box.txt"));
        OpenSettings(s, "Box");
        // One valid change sits beside empty, negative and lone-minus values. The whole save is
        // refused, so even score_hour's 9 is not written.
        s.Driver.Type("score_hour", "9");
        s.Driver.Type("correct_rank", "");
        s.Driver.Type("wrong_wrong", "-3");
        s.Driver.Type("RankBar(Clone)/Score[4]", "-1");
        s.Driver.Type("score_score", "-");
        s.Driver.Type("RankBar(Clone)/Score[2]", "-");
        s.Driver.Click("SettingsSave");
        s.Driver.Wait(1);
        Assert.StartsWith("Please make sure all inputs are filled in and are >= 0.", s.Text("SettingsParent/Warning"));
        // Each bad input reverts to its saved value: 1 for a settings field, or the rank's score
        // for Score[n], which is 168 at 4 and 120 at 2.
        Assert.Equal(("1", "1", "168"), (s.Text("correct_rank"), s.Text("wrong_wrong"), s.Text("RankBar(Clone)/Score[4]")));
        Assert.Equal(("1", "120"), (s.Text("score_score"), s.Text("RankBar(Clone)/Score[2]")));
        Assert.Equal(saved, File.ReadAllLines(s.Data("Listboxes", "Box.txt")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AddQuickAndSettingsDropAListboxWhoseFileIsGoneAndNoOther()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT");
        s.Driver.Click("DBBar(Clone)/View");
        foreach (string name in new[] { "Aa", "Bb", "Cc" })
        {
            SaveListbox(s, name);
            s.Driver.Click("ButtonParent/Back");
        }
        // After a restart no listbox is loaded; each file goes while the app runs.
        s.Start();
        Load(s);
        View(s);
        s.Driver.Click("ListboxButton");
        // Aa's file is deleted while its bar is listed. Add on it warns and drops only Aa.
        File.Delete(s.Data("Listboxes", "Aa.txt"));
        SelectBar(s, "Aa");
        s.Driver.Click("Selection/Add");
        s.Driver.Wait(1);
        Assert.Equal(new[] { "Bb", "Cc" }, BarNames(s).OrderBy(n => n));
        Assert.Equal("The filepath of this listbox does not seem to exist anymore. Removing it from the list", s.Text("ButtonParent/Warning"));

        File.Delete(s.Data("Listboxes", "Bb.txt"));
        SelectBar(s, "Bb");
        // Quick on a missing file starts no quiz and drops only Bb.
        s.Driver.Click("Selection/Quick");
        s.Driver.Wait(1);
        Assert.False(s.Shows("Quizzer"));
        Assert.Equal(new[] { "Cc" }, BarNames(s));

        File.Delete(s.Data("Listboxes", "Cc.txt"));
        SelectBar(s, "Cc");
        s.Driver.Click("Selection/Settings");
        s.Driver.Wait(1);
        // Settings on a missing file keeps the listbox panel up and drops Cc.
        Assert.True(s.Shows("ListboxParent"));
        Assert.Empty(BarNames(s));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void AddPutsTheMissingWordsOfTheOpenListIntoTheListboxButNotItsOwnWords()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT", "ACT", "COD", "DOC", "BIRD");
        s.Driver.Click("DBBar(Clone)/View");
        // CA* saves CAT, and ACT comes in as its anagram.
        Search(s, ("Pattern", null, "CA*"));
        SaveListbox(s, "Box");
        s.Driver.Click("ButtonParent/Back");
        // The list holds CAT, which the listbox has, and COD, which it lacks (and DOC comes along).
        Search(s, ("Pattern", null, "C*"));
        // Words: 2 counts CAT and COD. After Add, the listbox holds COD and DOC as well, and CAT
        // is not doubled.
        Assert.Equal("Words: 2", s.Text("WordText"));
        s.Driver.Click("ListboxButton");
        SelectBar(s, "Box");
        s.Driver.Click("Selection/Add");
        s.Driver.Wait(1);
        s.Driver.Click("Selection/Load");
        s.WaitFor(() => s.Text("ViewTitle") == "Listbox - Box");
        s.Driver.Wait(1);
        Assert.Equal(new[] { "ACT", "CAT", "COD", "DOC" }, Column(s, "Word").OrderBy(w => w));

        s.Driver.Click("ListboxButton");
        SelectBar(s, "Box");
        // With Box itself now the open list, Add is refused.
        s.Driver.Click("Selection/Add");
        Assert.Equal("A listbox can't really have words added from itself...", s.Text("ButtonParent/Warning"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void QuickAndQuizRunOverTheListboxAndAnswersMoveRankAndScoreByItsSettings()
    {
        using Session s = new Session();
        s.Start();
        s.CreateDatabase("Words", "CAT");
        s.Driver.Click("DBBar(Clone)/View");
        SaveListbox(s, "Box");
        // After a restart no database is loaded: the quiz can only be over the listbox.
        s.Start();
        OpenSettings(s, "Box");
        // Two right answers are needed to move up, by three ranks at a time, and rank 3 is scored
        // 500.
        s.Driver.Type("correct_correct", "2");
        s.Driver.Type("correct_rank", "3");
        s.Driver.Type("RankBar(Clone)/Score[3]", "500");
        s.Driver.Click("SettingsSave");
        s.Driver.Wait(1);
        s.Driver.Click("SettingsBack");

        // Quick and Quiz each ask CAT once, so two right answers in all reach rank 3 with score
        // 500.
        s.Driver.Click("Selection/Quick");
        AnswerCat(s);
        s.Driver.Click("QuizComplete/Back");
        s.Driver.Click("DBList_Listbox");
        SelectBar(s, "Box");
        s.Driver.Click("Selection/Quiz");
        // Quiz opens its settings panel first, while Quick went straight to the question.
        Assert.True(s.Shows("QuizSettings"));
        s.Driver.Click("QuizSettings/Horizontal/StartButton");
        AnswerCat(s);

        s.Driver.Click("QuizComplete/ViewWords");
        s.WaitFor(() => s.Text("ViewTitle") == "Current Quiz" && Column(s, "Word").Length > 0);
        Assert.Equal(("2", "3", "500"), (Cell(s, "CAT", "# Right"), Cell(s, "CAT", "Rank"), Cell(s, "CAT", "Score")));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ListboxAnswersAndHoursMoveRankAndScoreByTheListboxSettings()
    {
        // These are the same settings as the UI test: two right answers move up 3 ranks, and one
        // wrong answer moves down 2. A rank's score comes from ranks[rank].
        Listbox box = new Listbox { correctAnswers = 2, correctRank = 3, wrongAnswers = 1, wrongRank = 2 };
        box.ranks[3] = 500;
        Word word = new Word { word = "CAT", alphagram = "ACT" };
        // The first right answer is not yet enough to move. The second lifts rank 0 to 3 and sets
        // the score to ranks[3] = 500.
        word.Answer(true, box);
        Assert.Equal((0, 0), (word.rank, word.score));
        word.Answer(true, box);
        Assert.Equal((3, 500), (word.rank, word.score));
        // One wrong answer gives 3 - 2 = 1, with score ranks[1] = 96, the default second score.
        word.Answer(false, box);
        Assert.Equal((1, 96), (word.rank, word.score));
        // Another wrong answer would go below zero, and the word ends at rank 0 with score 0.
        word.Answer(false, box);
        Assert.Equal((0, 0), (word.rank, word.score));

        // With the reset toggle on, an answer that moves no rank still resets the score to the rank's.
        word.rank = 3;
        word.score = 10;
        box.resetScore = true;
        word.Answer(true, box);
        Assert.Equal((3, 500), (word.rank, word.score));

        // Loading takes the score per so many hours off; at zero the word drops the score-zero rank.
        box.hours = 2;
        box.score = 100;
        box.scorezero = 2;
        string line = word.SaveStringListbox();
        // Taking the second argument as hours passed: 5 hours at 100 per 2 hours takes off 2 × 100
        // = 200, so 500 becomes 300 at rank 3.
        Word later = new Word(line, 5, box);
        Assert.Equal((3, 300), (later.rank, later.score));
        // 10 hours takes off 5 × 100 = 500 and reaches zero, so the word drops scorezero = 2 ranks
        // to rank 1 and takes ranks[1] = 96.
        Word muchLater = new Word(line, 10, box);
        Assert.Equal((1, 96), (muchLater.rank, muchLater.score));
    }

    private static readonly string[] SettingsInputs = { "correct_correct", "correct_rank", "wrong_wrong", "wrong_rank", "score_hour", "score_score", "scorezero" };

    // On the table: Listbox, the name, Save; waits until the file is written.
    private static void SaveListbox(Session s, string name)
    {
        string file = s.Data("Listboxes", name + ".txt");
        // The earlier write time lets a save over an existing name be told apart from the old
        // file. A new name compares against DateTime.MinValue.
        DateTime before = File.Exists(file) ? File.GetLastWriteTime(file) : DateTime.MinValue;
        s.Driver.Click("ListboxButton");
        s.Driver.Type("NameInput", name);
        s.Driver.Click("Save");
        // It also waits for the bar, so a following SelectBar can find it.
        s.WaitFor(() => File.Exists(file) && File.GetLastWriteTime(file) > before && BarNames(s).Contains(name));
    }

    private static void SelectBar(Session s, string name)
    {
        // Bars are addressed by their index in the order BarNames returns them.
        s.Driver.Click("ListboxBar(Clone)[" + BarNames(s).IndexOf(name) + "]");
    }

    private static List<string> BarNames(Session s)
    {
        return s.Driver.FindAll("ListboxBar(Clone)/Name").ConvertAll(name => name.GetComponent<TMPro.TMP_Text>().text);
    }

    private static void OpenSettings(Session s, string name)
    {
        // Opening the listbox list is skipped when it already shows, as after earlier listbox
        // steps in the same run.
        if (!s.Shows("ListboxParent"))
        {
            s.Driver.Click("DBList_Listbox");
        }
        SelectBar(s, name);
        s.Driver.Click("Selection/Settings");
        // The header title confirms the settings panel is for the named listbox.
        s.WaitFor(() => s.Text("ListboxManager/Horizontal/Header") == "Listbox Settings - " + name);
    }

    private static void AnswerCat(Session s)
    {
        // Waits for a one-question quiz showing CAT's three tiles, then types the letters in
        // order.
        s.WaitFor(() => s.Text("QuestionNumber") == "1/1" && s.Driver.FindAll("RackArea/DragTile(Clone)").Count == 3);
        foreach (string letter in new[] { "C", "A", "T" })
        {
            s.Driver.Key(letter);
        }
        s.WaitFor(() => s.Shows("QuizComplete"));
    }

    // The words of the listbox file, in order.
    private static string[] WordLines(Session s, string name)
    {
        return File.ReadAllLines(s.Data("Listboxes", name + ".txt")).Where(line => line.Split('_').Length == 17).Select(line => line.Split('_')[0]).ToArray();
    }

    private static string WithStats(string line, int seen, int right, int rank, int score)
    {
        // Indices 6, 7, 12 and 13 are Seen, Right, Rank and Score, the same places as in a
        // database word line.
        string[] fields = line.Split('_');
        fields[6] = seen.ToString();
        fields[7] = right.ToString();
        fields[12] = rank.ToString();
        fields[13] = score.ToString();
        return string.Join("_", fields);
    }

    private static string Cell(Session s, string word, string header)
    {
        // Finds the word's row in the Word column and reads that row of the requested column. Both
        // columns come from the same shown page.
        return Column(s, header)[Array.IndexOf(Column(s, "Word"), word)];
    }
}
