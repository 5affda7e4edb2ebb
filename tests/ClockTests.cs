/*
 * Drives the Chess Clock as a user would through a Session. Each test starts the app, opens the
 * clock from the Crow's Nest, then clicks and types on objects named by their scene paths, lets
 * time pass with Wait, and reads back texts and what is shown. The tests cover which side runs,
 * pausing, increments, the overtime penalty, wrong setting inputs, the three-click reset,
 * Defaults, and settings saved to a file and used at the next start. Each test ends by checking
 * that Debug logged no exception.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ClockTests
{
    /// <summary>
    /// Settings reads the fields in this order, which has each side's penalty before its overtime
    /// seconds.
    /// </summary>
    private static readonly string[] Inputs = { "LeftTime", "RightTime", "LeftIncrement", "RightIncrement", "LeftPenalty", "LeftOvertimeSeconds", "RightPenalty", "RightOvertimeSeconds" };

    [Fact]
    public void ChessClockRunsOnlyTheSideWhoseTurnItIs()
    {
        using Session s = OpenClock();
        Assert.Equal(("25:00", "25:00"), Times(s));
        // Clicking a side's timer ends that side's turn and starts the other's, so from here the
        // right runs and the left stays at 25:00.
        s.Driver.Click("LeftTimer");
        s.Driver.Wait(2);
        Assert.Equal(("25:00", "24:57"), Times(s));
        Assert.Equal(("00:00", "00:02"), (s.Text("LeftTimer/Turn"), s.Text("RightTimer/Turn")));
        Assert.True(s.Shows("RightTimer/Running") && !s.Shows("LeftTimer/Running"));

        // The middle button pauses and then shows Play, so no time moves during the 5 s wait; a
        // second click resumes.
        s.Driver.Click("MiddleTimer");
        Assert.True(s.Shows("MiddleTimer/Play") && !s.Shows("MiddleTimer/Pause"));
        s.Driver.Wait(5);
        Assert.Equal(("25:00", "24:57"), Times(s));
        s.Driver.Click("MiddleTimer");
        Assert.True(s.Shows("MiddleTimer/Pause") && !s.Shows("MiddleTimer/Play"));

        // Clicking the right timer hands the turn back to the left, which loses its 3 s from 25:00
        // while the right keeps 24:57.
        s.Driver.Click("RightTimer");
        s.Driver.Wait(3);
        Assert.Equal(("24:56", "24:57"), Times(s));
        Assert.Equal("00:03", s.Text("LeftTimer/Turn"));
        Assert.True(s.Shows("LeftTimer/Running") && !s.Shows("RightTimer/Running"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ChessClockAddsTheIncrementAsTurnsPassAndShowsTheOvertimePenalty()
    {
        using Session s = OpenClock();
        s.Driver.Click("SettingsButton");
        s.Driver.Type("LeftIncrement", "5");
        s.Driver.Type("RightIncrement", "7");
        s.Driver.Click("TimerSettings/Close");
        s.Driver.Click("LeftTimer");
        s.Driver.Wait(1);
        Assert.Equal(("25:00", "24:58"), Times(s));
        // The left player's turn: 5 s gained (less the frame run since), and 7 s for the right on its next.
        s.Driver.Click("RightTimer");
        Assert.Equal(("25:04", "24:58"), Times(s));
        s.Driver.Click("LeftTimer");
        // The right's 24:58 plus its 7 s increment reads 25:05.
        Assert.Equal(("25:04", "25:05"), Times(s));

        // A minute each, a penalty of 5 (typed negative) for every 30 s begun past zero.
        s.Driver.Click("SettingsButton");
        s.Driver.Type("LeftTime", "1");
        s.Driver.Type("LeftPenalty", "-5");
        s.Driver.Type("LeftOvertimeSeconds", "30");
        // The field keeps the typed -5 as 5.
        Assert.Equal("5", s.Text("LeftPenalty"));
        // Three quick Reset clicks put the typed settings on the clock, so the left starts from
        // 01:00.
        Reset(s);
        s.Driver.Click("TimerSettings/Close");
        // This starts the left; 61 s from 01:00 leaves it at -00:01, inside its first 30 s period,
        // so one penalty of 5.
        s.Driver.Click("RightTimer");
        s.Driver.Wait(61);
        Assert.Equal(("-00:01", "25:00"), Times(s));
        Assert.Equal("Overtime -5", s.Text("LeftTimer/Overtime/Penalty"));
        // The right has not passed zero, so its Overtime object stays hidden.
        Assert.False(s.Shows("RightTimer/Overtime"));
        // 30 s more reach -00:31, which begins a second period, so the penalty becomes 10.
        s.Driver.Wait(30);
        Assert.Equal("Overtime -10", s.Text("LeftTimer/Overtime/Penalty"));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void ClockSettingsRevertWrongInputsAndResetTakesThreeQuickClicks()
    {
        using Session s = OpenClock();
        s.Driver.Click("SettingsButton");
        s.Driver.Type("LeftIncrement", "-3");
        s.Driver.Type("LeftTime", "0");
        s.Driver.Type("RightTime", "");
        s.Driver.Type("RightIncrement", "-");
        s.Driver.Type("RightOvertimeSeconds", "0");
        // A left time of 0, an empty right time, a negative left increment and a lone minus each
        // show the default again, but a right overtime of 0 is kept as typed.
        Assert.Equal(new[] { "25", "25", "0", "0", "10", "60", "10", "0" }, Settings(s));

        s.Driver.Type("LeftTime", "2");
        s.Driver.Type("RightPenalty", "3");
        // After two clicks, a pause of 1.1 s makes the next click count as a new first one, so the
        // times stay at 25:00.
        s.Driver.Click("TimerSettings/Reset");
        s.Driver.Click("TimerSettings/Reset");
        s.Driver.Wait(1.1f);
        s.Driver.Click("TimerSettings/Reset");
        Assert.Equal(("25:00", "25:00"), Times(s));
        // With the click before, these make three quick clicks, so the left takes the typed 2
        // minutes; the right penalty of 3 leaves the right's time as it is.
        s.Driver.Click("TimerSettings/Reset");
        s.Driver.Click("TimerSettings/Reset");
        Assert.Equal(("02:00", "25:00"), Times(s));

        // Defaults sets every field back, which turns the right overtime of 0 back into 60.
        s.Driver.Click("TimerSettings/Defaults");
        Assert.Equal(new[] { "25", "25", "0", "0", "10", "60", "10", "60" }, Settings(s));
        Assert.Empty(Debug.exceptions);
    }

    [Fact]
    public void SavedClockSettingsShowAndTimeTheClockAtTheNextStart()
    {
        using Session s = OpenClock();
        s.Driver.Click("SettingsButton");
        // Each field gets a different value, so any value out of place in the file or in the
        // fields fails the check.
        string[] saved = { "3", "4", "5", "6", "7", "8", "9", "10" };
        for (int i = 0; i < Inputs.Length; i++)
        {
            s.Driver.Type(Inputs[i], saved[i]);
        }
        s.Driver.Click("TimerSettings/Save");
        // The file keeps DigitalClock's setting order: each side's penalty before its overtime seconds.
        Assert.Equal(saved, File.ReadAllLines(s.Data("Settings", "ClockSettings.txt")));

        // At this second start, the clock opens with the saved 3 and 4 minutes without any Reset.
        s.Start();
        s.Driver.Click("CrowsNestButton");
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Chess Clock"));
        Assert.Equal(("03:00", "04:00"), Times(s));
        s.Driver.Click("SettingsButton");
        Assert.Equal(saved, Settings(s));
        Assert.Empty(Debug.exceptions);
    }

    /// <summary>
    /// Returns a Session that the caller owns and disposes, with the Chess Clock found among the
    /// app buttons by its label.
    /// </summary>
    private static Session OpenClock()
    {
        Session s = new Session();
        s.Start();
        s.Driver.Click("CrowsNestButton");
        s.Driver.Click(s.Labelled("AppButton(Clone)", "Chess Clock"));
        return s;
    }

    private static (string, string) Times(Session s)
    {
        return (s.Text("LeftTimer/Time"), s.Text("RightTimer/Time"));
    }

    private static string[] Settings(Session s)
    {
        return System.Array.ConvertAll(Inputs, input => s.Text("TimerSettings/" + input));
    }

    /// <summary>
    /// No Wait comes between the three clicks, so the clock counts them as quick enough to reset.
    /// </summary>
    private static void Reset(Session s)
    {
        for (int i = 0; i < 3; i++)
        {
            s.Driver.Click("TimerSettings/Reset");
        }
    }
}
