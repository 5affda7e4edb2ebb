using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// A WordCrow session on a fresh data folder, driven through the driver as a user drives it.
public sealed class Session : IDisposable
{
    public readonly string Dir;
    public readonly StringWriter Output = new StringWriter();
    public Driver Driver { get; private set; }

    public Session()
    {
        // A folder of its own per session, so tests running side by side never share data.
        Dir = Path.Combine(Path.GetTempPath(), "wordcrow-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
    }

    // Starts (or starts again) WordCrow on the folder.
    public Driver Start()
    {
        // A new driver on the same folder acts as a restart: what is on disk is all that carries
        // over.
        Driver = new Driver(Dir, Output);
        return Driver;
    }

    public string Data(params string[] parts)
    {
        return Path.Combine(Dir, "Data", Path.Combine(parts));
    }

    // A file the user picks, outside the data folder.
    public string File(string name, params string[] lines)
    {
        string path = Path.Combine(Dir, "in", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        System.IO.File.WriteAllLines(path, lines);
        return path;
    }

    public string Text(string path)
    {
        return Driver.Text(path);
    }

    public bool Shows(string path)
    {
        return Driver.Find(path) != null;
    }

    // The path of the N-th object at PATH whose text (or the text inside it) is TEXT.
    public string Labelled(string path, string text)
    {
        List<GameObject> found = Driver.FindAll(path);
        for (int i = 0; i < found.Count; i++)
        {
            // FindAll order gives the index, and the driver reads the same order back through the
            // [i] suffix.
            if (Driver.Text(path + "[" + i + "]") == text) return path + "[" + i + "]";
        }
        throw new Xunit.Sdk.XunitException("no " + path + " shows " + text);
    }

    // Runs frames until the condition holds; fails after that many seconds of game time.
    public void WaitFor(Func<bool> condition, float seconds = 30)
    {
        // Counts 60 frames to a second of game time, so the default 30 seconds is up to 1800
        // frames.
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            Driver.Frame();
        }
        // The condition is checked again after the loop, so a pass on the last frame still counts.
        Assert.True(condition(), "waited " + seconds + " s in vain");
    }

    // The way a user makes a database from a words file (DatabaseSteps.Create).
    public void CreateDatabase(string name, params string[] words)
    {
        DatabaseSteps.Create(this, name, words);
    }

    public void Dispose()
    {
        // The engine is reset before the folder goes, so the next session starts with no objects
        // left over.
        Engine.Reset();
        try
        {
            // A folder that cannot be deleted is left behind, and the test does not fail for it.
            Directory.Delete(Dir, true);
        }
        catch (IOException)
        {
        }
    }
}
