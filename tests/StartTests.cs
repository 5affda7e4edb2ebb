/*
 * Starts the app on a new data folder, once empty and once holding a saved database. It checks the
 * folders that start-up creates, how a saved database is listed and backed up to the Cache folder,
 * and which Crow's Nest apps open with no database active.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartOnEmptyFolderMakesTheDataFoldersAndListsNoDatabase()
    {
        using Session s = new Session();
        s.Start();
        Assert.Empty(Debug.exceptions);
        // Start-up creates these five folders under Data.
        foreach (string folder in new string[] { "Settings", "Listboxes", "Databases", "Tilebags", "Boards" })
        {
            Assert.True(Directory.Exists(s.Data(folder)), folder);
        }
        Assert.True(s.Shows("DBList/CreateDBButton"));
        Assert.Empty(s.Driver.FindAll("DBList/ListView/Content/DBBar(Clone)"));
    }

    [Fact]
    public void StartListsTheSavedDatabaseToLoadAndBacksItUp()
    {
        using Session s = new Session();
        // The database is written to disk before the first start, so start-up finds it already
        // there.
        Directory.CreateDirectory(s.Data("Databases", "Words"));
        File.WriteAllLines(s.Data("Databases", "Words", "words03.txt"), new string[] { new Word { word = "CAT", alphagram = "ACT" }.SaveString() });
        s.Start();
        Assert.Empty(Debug.exceptions);
        Assert.Single(s.Driver.FindAll("DBBar(Clone)"));
        Assert.Equal("Words", s.Text("DBBar(Clone)/Name"));
        Assert.True(s.Shows("DBBar(Clone)/Load"));
        // A database found at start is listed but not loaded: it offers Load, not View.
        Assert.False(s.Shows("DBBar(Clone)/View"));
        // Start-up copies the words file line for line into Cache under the session folder.
        Assert.Equal(File.ReadAllLines(s.Data("Databases", "Words", "words03.txt")), File.ReadAllLines(Path.Combine(s.Dir, "Cache", "Databases", "Words", "words03.txt")));
    }

    [Fact]
    public void CrowsNestListsItsAppsAndOpensOnlyWhatCanRun()
    {
        using Session s = new Session();
        s.Start();
        s.Driver.Click("CrowsNestButton");
        // The nest opens on its own, not on top of the Database Manager.
        Assert.False(s.Shows("DBManager"));
        string[] apps = { "Database Manager", "Listbox Manager", "Quizzer", "Dictionary" };
        string[] tools = { "Scoresheet", "Word Judge", "Chess Clock", "Tilebag Editor", "Board Editor" };
        string[] games = { "Lost Slot Lots", "Chesswords" };
        // The app names appear in this exact order in each scroll area.
        Assert.Equal(apps, s.Driver.FindAll("AppsScroll/Content/AppButton(Clone)").ConvertAll(b => b.GetComponentInChildren<TMPro.TMP_Text>().text));
        Assert.Equal(tools, s.Driver.FindAll("ToolsScroll/Content/AppButton(Clone)").ConvertAll(b => b.GetComponentInChildren<TMPro.TMP_Text>().text));
        Assert.Equal(games, s.Driver.FindAll("GamesScroll/Content/AppButton(Clone)").ConvertAll(b => b.GetComponentInChildren<TMPro.TMP_Text>().text));

        // No database is active: these stay shut.
        foreach (string needsWords in new string[] { "Quizzer", "Word Judge", "Dictionary" })
        {
            s.Driver.Click(s.Labelled("AppButton(Clone)", needsWords));
        }
        Assert.False(s.Shows("QuizSettings") || s.Shows("WordJudge") || s.Shows("Dictionary"));
        // Under construction: nothing opens.
        foreach (string marked in new string[] { "Tilebag Editor", "Board Editor", "Lost Slot Lots", "Chesswords" })
        {
            s.Driver.Click(s.Labelled("AppButton(Clone)", marked));
        }
        Assert.False(s.Shows("TilebagEditor") || s.Shows("BoardEditor") || s.Shows("LostSlotLots") || s.Shows("Chesswords"));
        Assert.True(s.Shows("CrowsNest"));

        // The chess clock opens over the nest, while the scoresheet replaces it.
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Chess Clock"));
        Assert.True(s.Shows("DigitalClock") && s.Shows("CrowsNest"));
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Scoresheet"));
        Assert.True(s.Shows("Scoresheet"));
        Assert.False(s.Shows("CrowsNest"));
        Assert.Empty(Debug.exceptions);
    }
}
