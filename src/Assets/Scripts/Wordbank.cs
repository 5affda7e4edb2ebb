/*
 * Finds, builds, saves and loads the word databases kept in per-name folders under
 * Application.persistentDataPath/Databases. Work runs as Unity coroutines: batch methods start one
 * child coroutine per word-length bucket and wait on a counter field that each child changes when
 * it finishes. Long loops yield every thousand or five thousand items. Generating a database reads
 * input files, buckets and hooks words, builds and saves alphagram lists, then links alphagrams to
 * words; loading reads the saved files back and relinks. StartCall must run before any other
 * method, since it creates the lists they use.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class Wordbank : MonoBehaviour
{
    public WordCrow wordCrow;
    public DBManager dbManager;

    /// <summary>
    /// Parallel lists: dbNames[i] is the name of databases[i]. Each database's dbIndex is its
    /// position here, since entries are only ever appended.
    /// </summary>
    List<WordDB> databases;
    List<string> dbNames;

    /// <summary>
    /// Scratch buffer reused by Alphagram(string) to sort letters.
    /// </summary>
    List<char> sortingList;
    public const int MIN_LENGTH = 1;
    public const int MAX_LENGTH = 25;

    /// <summary>
    /// Completion counters for coroutine batches. saveCount and loadCount count finished children
    /// up to a target, while the others count running children down to zero. Each is one field
    /// shared by every run of its batch.
    /// </summary>
    int saveCount;
    int loadCount;
    int alphaGenCount;
    int alphaSaveCount;
    int alphaLoadCount;
    int linkageCount;

    SortWord wordSort;
    SortAlphagram wordAlphaSort;

    /// <summary>
    /// Hours since the first word file was written; LoadDatabase sets it and passes it to each
    /// loaded Word.
    /// </summary>
    int loadingHoursPassed;

    public void StartCall()
    {
        sortingList = new List<char>();
        databases = new List<WordDB>();
        dbNames = new List<string>();
        wordSort = new SortWord();
        wordAlphaSort = new SortAlphagram();
        ScanForDBS();
    }

    /// <summary>
    /// Registers each subfolder holding at least one .txt file as an unloaded database. Names
    /// already registered are skipped, so calling it again adds only new folders. If the root
    /// folder is missing, it is created and nothing is registered.
    /// </summary>
    public void ScanForDBS()
    {
        string path = Application.persistentDataPath + "/Databases/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            return;
        }
        string[] dbDirs = Directory.GetDirectories(path);
        for (int i = 0; i < dbDirs.Length; i++)
        {
            if (Directory.GetFiles(dbDirs[i], "*.txt").Length <= 0) continue;
            string dbName = Path.GetFileName(dbDirs[i]);
            int ind = dbNames.IndexOf(dbName);
            if (ind >= 0) continue;
            WordDB db = new WordDB();
            db.name = Path.GetFileName(dbDirs[i]);
            db.date = Directory.GetLastWriteTime(dbDirs[i]).ToString();
            db.dbIndex = databases.Count;
            databases.Add(db);
            dbNames.Add(db.name);
        }
    }

    public List<WordDB> GetDatabases()
    {
        return databases;
    }
    public WordDB GetDatabase(int ind)
    {
        return databases[ind];
    }

    public List<string> GetDBNames()
    {
        return dbNames;
    }

    /// <summary>
    /// Clears the active flag on all databases; GetActiveDB then returns null until one is set
    /// again.
    /// </summary>
    public void NotUsing()
    {
        for (int i = 0; i < databases.Count; i++)
        {
            databases[i].active = false;
        }
    }

    public WordDB GetActiveDB()
    {
        for (int i = 0; i < databases.Count; i++)
        {
            if (databases[i].active == false) continue;
            return databases[i];
        }
        return null;
    }

    public bool NameFree(string n)
    {
        if (dbNames.Contains(n)) return false;
        return true;
    }

    /// <summary>
    /// Pads alphaLists to the number of word buckets so that alphaLists[i] pairs with lists[i]. It
    /// then starts a builder for each pair that has no alphagrams yet and waits until alphaGenCount
    /// drops back to zero.
    /// </summary>
    public IEnumerator GenerateAlphaLists(WordDB db)
    {
        int dif = db.lists.Count - db.alphaLists.Count;
        for (int i = 0; i < dif; i++)
        {
            db.alphaLists.Add(new AlphagramList());
        }
        alphaGenCount = 0;

        for (int i = 0; i < db.alphaLists.Count; i++)
        {
            db.alphaLists[i].length = db.lists[i].length;
            if (db.alphaLists[i].alphagrams.Count > 0) continue;
            alphaGenCount++;
            StartCoroutine(GenerateAlphaList(db, db.alphaLists[i], db.lists[i], i));
        }

        while (alphaGenCount > 0) yield return null;

        yield return null;
    }

    /// <summary>
    /// Flattens all word sublists of one length, sorts them by alphagram, then walks the sorted
    /// words, grouping neighbours with the same alphagram string into one Alphagram. Grouping only
    /// compares neighbours, so it relies on that sort placing equal alphagrams together. For
    /// example, EAT and TEA, both keyed AET, end up in one entry with number 2. The walk yields
    /// every 5000 words.
    /// </summary>
    public IEnumerator GenerateAlphaList(WordDB db, AlphagramList alphaList, WordAlphaList list, int mainIndex)
    {
        List<Word> words = new List<Word>();
        alphaList.length = list.length;
        for (int i = 0; i < list.lists.Count; i++)
        {
            words.AddRange(list.lists[i].words);
            yield return null;
        }
        words.Sort(wordAlphaSort);
        yield return null;

        Alphagram currentAlpha = null;
        int step = 0;
        int maxSteps = 5000;

        for (int i = 0; i < words.Count; i++)
        {
            Word word = words[i];
            if (currentAlpha == null || currentAlpha.alpha != word.alphagram)
            {
                currentAlpha = new Alphagram();
                alphaList.alphagrams.Add(currentAlpha);
                currentAlpha.alpha = word.alphagram;
                alphaList.alphaStrings.Add(currentAlpha.alpha);
                currentAlpha.words.Add(word.word);
                currentAlpha.wordIndices.Add(word.wordIndex);
                currentAlpha.number = currentAlpha.words.Count;
            }
            else
            {
                currentAlpha.words.Add(word.word);
                currentAlpha.wordIndices.Add(word.wordIndex);
                currentAlpha.number = currentAlpha.words.Count;
            }
            step++;

            if (step < maxSteps) continue;
            step = 0;
            yield return null;
        }
        // Signals the waiting GenerateAlphaLists that this length is done.
        alphaGenCount--;

        yield return null;
    }

    /// <summary>
    /// Writes one ALPHA file per non-empty length, named from the bucket's length, and waits for
    /// every writer to decrement alphaSaveCount.
    /// </summary>
    public IEnumerator SaveAlphaLists(WordDB db)
    {
        string path = Application.persistentDataPath + "/Databases/" + db.name + "/";
        alphaSaveCount = 0;
        int count = db.alphaLists.Count;
        for (int i = 0; i < count; i++)
        {
            if (db.alphaLists[i].alphagrams.Count <= 0) continue;
            alphaSaveCount++;
            StartCoroutine(SaveAlphaList(db, db.alphaLists[i], path + "ALPHA" + Utility.AddZeros(db.alphaLists[i].length, 2) + ".txt"));
        }
        while (alphaSaveCount > 0)
        {
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Writes each alphagram's save string on its own line. GetSaveString caches, so an alphagram
    /// loaded from text is written back exactly as it was read.
    /// </summary>
    public IEnumerator SaveAlphaList(WordDB db, AlphagramList list, string path)
    {
        int step = 0;
        int maxSteps = 5000;
        int count = list.alphagrams.Count;
        StreamWriter alphaWriter = File.CreateText(path);
        for (int i = 0; i < count; i++)
        {
            alphaWriter.WriteLine(list.alphagrams[i].GetSaveString());
            step++;
            if (step < maxSteps) continue;
            step = 0;
            yield return null;
        }
        alphaWriter.Close();
        alphaSaveCount--;
        yield return null;
    }

    /// <summary>
    /// Pairs alphaLists[i] with lists[i] as GenerateAlphaLists does. It loads an ALPHA file only
    /// where the file exists and the list is still empty; lengths without a file keep empty
    /// alphagram lists.
    /// </summary>
    public IEnumerator LoadAlphaLists(WordDB db)
    {
        string path = Application.persistentDataPath + "/Databases/" + db.name + "/";
        int dif = db.lists.Count - db.alphaLists.Count;
        if (dif > 0)
        {
            for (int i = 0; i < dif; i++)
            {
                db.alphaLists.Add(new AlphagramList());
            }
        }
        alphaLoadCount = 0;
        string filePath;
        for (int i = 0; i < db.alphaLists.Count; i++)
        {
            db.alphaLists[i].length = db.lists[i].length;
            filePath = path + "ALPHA" + Utility.AddZeros(db.alphaLists[i].length, 2) + ".txt";
            if (!File.Exists(filePath)) continue;
            if (db.alphaLists[i].alphagrams.Count > 0) continue;
            alphaLoadCount++;
            StartCoroutine(LoadAlphaList(db, db.alphaLists[i], filePath));
        }

        while (alphaLoadCount > 0)
        {
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// AlphagramList.Add parses each non-blank line into an Alphagram; linked words stay empty
    /// until LinkAlphagramsAndWordsCRT runs.
    /// </summary>
    public IEnumerator LoadAlphaList(WordDB db, AlphagramList list, string path)
    {
        int step = 0;
        int maxSteps = 5000;
        string line;

        StreamReader alphaReader = File.OpenText(path);
        while (!alphaReader.EndOfStream)
        {
            line = alphaReader.ReadLine();
            if (string.IsNullOrEmpty(line) || line.Length <= 0)
                continue;
            list.Add(line);

            step++;
            if (step < maxSteps) continue;
            step = 0;
            yield return null;
        }
        alphaReader.Close();
        alphaLoadCount--;
        yield return null;
    }

    /// <summary>
    /// Starts the read-and-generate coroutine without waiting for it.
    /// </summary>
    public void GenerateDatabase(string dbname, string wordPath, string defPath = "", string tagPath = "", string orderPath = "")
    {
        StartCoroutine(ReadDBInputFilesCRT(dbname, wordPath, defPath, tagPath, orderPath));
    }

    /// <summary>
    /// Reads the word file first; if it yields no lines, nothing is generated. Each optional file
    /// is read only when its path is non-empty, and a file with no lines is passed on as null, so
    /// the generator treats it as absent.
    /// </summary>
    public IEnumerator ReadDBInputFilesCRT(string dbname, string wordPath, string defPath = "", string tagPath = "", string orderPath = "")
    {
        List<string> list = new List<string>();

        string titleString = "Generating Database " + dbname + "...";
        wordCrow.UpdateProgressDialog("Reading " + wordPath, 0.05f, titleString);
        yield return FileToList(list, wordPath);
        wordCrow.UpdateProgressDialog("Read " + wordPath, 0.1f, titleString);

        if (list.Count > 0)
        {
            string[] words = list.ToArray();
            list.Clear();

            string[] defs;
            if (defPath != null && defPath.Length > 0)
            {
                wordCrow.UpdateProgressDialog("Reading " + defPath, 0.125f, titleString);
                yield return FileToList(list, defPath);
                wordCrow.UpdateProgressDialog("Read " + defPath, 0.15f, titleString);
                if (list.Count > 0)
                    defs = list.ToArray();
                else
                    defs = null;
                list.Clear();
            }
            else
            {
                defs = null;
            }
            string[] tags;
            if (tagPath != null && tagPath.Length > 0)
            {
                wordCrow.UpdateProgressDialog("Reading " + tagPath, 0.175f, titleString);
                yield return FileToList(list, tagPath);
                wordCrow.UpdateProgressDialog("Read " + tagPath, 0.2f, titleString);
                if (list.Count > 0)
                    tags = list.ToArray();
                else
                    tags = null;
                list.Clear();
            }
            else
            {
                tags = null;
            }
            string[] orders;
            if (orderPath != null && orderPath.Length > 0)
            {
                wordCrow.UpdateProgressDialog("Reading " + orderPath, 0.25f, titleString);
                yield return FileToList(list, orderPath);
                wordCrow.UpdateProgressDialog("Read " + orderPath, 0.3f, titleString);
                if (list.Count > 0)
                    orders = list.ToArray();
                else
                    orders = null;
                wordCrow.UpdateProgressDialog("Generating", 0.35f, titleString);
            }
            else
            {
                orders = null;
            }
            yield return GenerateDatabaseCRT(dbname, words, defs, tags, orders);
        }
        yield return null;
    }

    /// <summary>
    /// Appends each non-blank line to list; a missing file leaves list unchanged. The step counter
    /// counts every line read, blank ones included, and yields once per 5000.
    /// </summary>
    public IEnumerator FileToList(List<string> list, string path)
    {
        Debug.Log(path);
        int maxSteps = 5000;
        int step = 0;
        if (File.Exists(path))
        {
            StreamReader reader = File.OpenText(path);
            while (!reader.EndOfStream)
            {
                string str = reader.ReadLine();
                if (!string.IsNullOrEmpty(str) && !string.IsNullOrWhiteSpace(str))
                    list.Add(str);
                step++;
                if (step >= maxSteps)
                {
                    step = 0;
                    yield return null;
                }
            }
            reader.Close();
        }
        yield return null;
    }

    /// <summary>
    /// Reads the whole file through SimpleFileBrowser, splits it on '\n' and trims a trailing '\r',
    /// so Windows line ends give the same lines as FileToList. It yields whenever i is a multiple
    /// of 5000, including the first line.
    /// </summary>
    public IEnumerator FileToListAndroid(List<string> list, string path)
    {
        int maxSteps = 5000;
        if (SimpleFileBrowser.FileBrowserHelpers.FileExists(path))
        {
            string result = SimpleFileBrowser.FileBrowserHelpers.ReadTextFromFile(path);
            string[] lines = result.Split('\n');
            string line;
            for (int i = 0; i < lines.Length; i++)
            {
                line = lines[i];
                if (!string.IsNullOrEmpty(line) && !string.IsNullOrWhiteSpace(line))
                    list.Add(line.TrimEnd('\r'));
                if (i % maxSteps == 0) yield return null;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Writes all lines in one call; the yield only lets it run as a coroutine step.
    /// </summary>
    public IEnumerator ListToFile(List<string> list, string path)
    {
        File.WriteAllLines(path, list);
        yield return null;
    }

    /// <summary>
    /// Writes nothing unless the file already exists. The first line then replaces the file's
    /// contents, and each later line is appended after a '\n', so list must hold at least one line.
    /// </summary>
    public IEnumerator ListToFileAndroid(List<string> list, string path)
    {
        int maxSteps = 5000;
        if (SimpleFileBrowser.FileBrowserHelpers.FileExists(path))
        {
            SimpleFileBrowser.FileBrowserHelpers.WriteTextToFile(path, list[0]);
            for (int i = 1; i < list.Count; i++)
            {
                SimpleFileBrowser.FileBrowserHelpers.AppendTextToFile(path, "\n" + list[i]);
                if (i % maxSteps == 0) yield return null;
            }
        }
        yield return null;
    }



    /// <summary>
    /// Builds a new database from line arrays and registers it at once, marked loaded, before any
    /// work is done. Words are uppercased, stripped of underscores and placed in length buckets
    /// kept in ascending order. Defs, tags and orders are matched to words by position, and a
    /// shorter array simply stops supplying values. Then hooks are built, alphagram lists are
    /// generated and saved, alphagrams are linked, a full search runs, and the database is made
    /// active if none is.
    /// </summary>
    public IEnumerator GenerateDatabaseCRT(string dbName, string[] lines, string[] defs = null, string[] tags = null, string[] orders = null)
    {
        string path = Application.persistentDataPath + "/Databases/";
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        path += dbName;
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        WordDB db = new WordDB();
        db.name = dbName;
        db.date = System.DateTime.Now.ToString();
        db.dbIndex = databases.Count;
        db.loaded = true;
        databases.Add(db);
        dbNames.Add(dbName);

        string titleString = "Generating Database " + db.name + "...";
        Word word;
        int deflength = -1;
        int taglength = -1;
        int orderLength = -1;
        if (defs != null)
        {
            deflength = defs.Length;
        }
        if (tags != null)
        {
            taglength = tags.Length;
        }
        if (orders != null)
        {
            orderLength = orders.Length;
        }
        int step = 0;

        WordAlphaList list;
        int wordlength;
        int lengthIndex;

        step = 1000;
        int i = 0;
        int len = lines.Length;
        int mainIndex = 0;
        int defIndex = 0;
        int tagIndex = 0;
        int orderIndex = 0;
        // A '#-WordCrowList' first line marks a header, and the first two lines of that array are
        // skipped; each array is checked on its own.
        if (lines[0] == "#-WordCrowList")
        {
            mainIndex = 2;
        }
        if (defs != null && defs[0] == "#-WordCrowList")
        {
            defIndex = 2;
        }
        if (tags != null && tags[0] == "#-WordCrowList")
        {
            tagIndex = 2;
        }
        if (orders != null && orders[0] == "#-WordCrowList")
        {
            orderIndex = 2;
        }

        string str;
        // mainIndex runs ahead of i by the header size, so the mainIndex bound is what ends the
        // loop; i counts words added and drives a progress yield every 1000.
        while (i < len && mainIndex < len)
        {
            str = lines[mainIndex];
            str = str.ToUpper().Replace("_", "");
            mainIndex++;

            wordlength = str.Length;

            // Reuses the bucket for this length, or inserts a new one where InsertLength keeps
            // lengths ascending. lists and lengths are inserted at the same index so they stay
            // aligned.
            lengthIndex = db.lengths.IndexOf(wordlength);
            if (lengthIndex >= 0)
            {
                list = db.lists[lengthIndex];
            }
            else
            {
                list = new WordAlphaList(wordlength);
                lengthIndex = db.InsertLength(wordlength);
                db.lists.Insert(lengthIndex, list);
                db.lengths.Insert(lengthIndex, wordlength);
            }
            word = new Word();
            word.word = str;
            word.alphagram = Alphagram(str);
            if (defIndex < deflength)
            {
                word.definition = defs[defIndex].Replace("_", "");
                defIndex++;
            }
            if (tagIndex < taglength)
            {
                word.tags = tags[tagIndex].Replace("_", "");
                tagIndex++;
            }
            if (orderIndex < orderLength)
            {
                // An order that is not a valid integer becomes 0 rather than stopping generation.
                try
                {
                    word.order = int.Parse(orders[orderIndex]);
                }
                catch
                {
                    word.order = 0;
                }
                orderIndex++;
            }
            list.Add(word);

            i++;
            if (i % step == 0)
            {
                wordCrow.UpdateProgressDialog("Reading: " + i.ToString() + "/" + len.ToString(), 0.2f, titleString);
                yield return null;
            }
        }

        int numLists = db.lengths.Count;

        wordCrow.UpdateProgressDialog("Building Hooks: " + numLists.ToString(), 0.4f, titleString);
        step = 0;
        int maxsteps = 1000;

        i = 1;
        WordAlphaList list1;
        WordAlphaList list2;
        // Hooks are only built between neighbouring buckets whose lengths differ by one, which
        // depends on lengths being ascending. A gap, such as lengths 3 and 5, adds no hooks for
        // that pair.
        while (i < numLists)
        {
            list1 = db.lists[i - 1];
            list2 = db.lists[i];

            int len1 = db.lengths[i - 1];
            int len2 = db.lengths[i];

            if (len1 == len2 - 1)
            {
                Wordlist wlist;
                Word shorterWord, baseWord;
                char front, back;
                int j, k, size;
                for (k = 0; k < list2.lists.Count; k++)
                {
                    wlist = list2.lists[k];
                    size = wlist.words.Count;
                    for (j = 0; j < size; j++)
                    {
                        // base word
                        baseWord = wlist.words[j];
                        str = baseWord.word;

                        // len2 equals this word's length, since list2 holds only words of that
                        // length, so back is its last letter.
                        front = str[0];
                        back = str[len2 - 1];

                        // remove back
                        string str1 = str.Substring(0, str.Length - 1);
                        shorterWord = list1.FindWord(str1);
                        if (shorterWord != null)
                        {
                            shorterWord.back += back;
                            baseWord.removeBack = true;
                        }

                        // remove front
                        string str2 = str.Substring(1);
                        shorterWord = list1.FindWord(str2);
                        if (shorterWord != null)
                        {
                            shorterWord.front += front;
                            baseWord.removeFront = true;
                        }

                        step++;
                        if (step >= maxsteps)
                        {
                            step = 0;
                            wordCrow.UpdateProgressDialog("Lengths " + i.ToString() + "/" + numLists.ToString() + " " + j.ToString() + "/" + size.ToString(), 0.6f, titleString);
                            yield return null;
                        }
                    }
                }
            }
            // Also yields after every bucket pair, so the dialog shows per-length progress.
            wordCrow.UpdateProgressDialog("Length: " + i.ToString() + "/" + numLists.ToString(), 0.8f, titleString);
            i++;
            yield return null;
        }

        wordCrow.UpdateProgressDialog("Generating Alpha Lists", 0.9f, titleString);
        // Alphagrams must exist before they are saved and before linking.
        yield return GenerateAlphaLists(db);

        wordCrow.UpdateProgressDialog("Saving", 0.9f, titleString);
        yield return SaveDatabase(db);
        wordCrow.UpdateProgressDialog("Saving", 0.925f, titleString);
        yield return SaveAlphaLists(db);

        wordCrow.UpdateProgressDialog("Linking Alphagrams", 0.95f, titleString);
        yield return LinkAlphagramsAndWordsCRT(db);

        wordCrow.UpdateProgressDialog("Performing Full Search", 0.975f, titleString);
        yield return wordCrow.FindWordsCRT(db);

        wordCrow.UpdateProgressDialog("Done", 1f, titleString);
        // if this is the first database you made, then set it as active after it's done generating
        if (wordCrow.activeDatabase == null)
        {
            wordCrow.SetActiveDB(db.dbIndex);
        }
        else
        {
            wordCrow.dbManager.SyncDBList();
        }
        yield return null;
    }

    /// <summary>
    /// Starts one writer per bucket and waits until saveCount, incremented by each finished writer,
    /// reaches the bucket count.
    /// </summary>
    public IEnumerator SaveDatabase(WordDB db)
    {
        string path = Application.persistentDataPath + "/Databases/" + db.name + "/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        saveCount = 0;
        int count = db.lists.Count;
        for (int i = 0; i < count; i++)
        {
            StartCoroutine(SaveDatabaseList(db, i));
        }

        while (saveCount < count)
        {
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// The file name is "words" followed by the bucket length passed through Utility.AddZeros with
    /// width 2, which LoadDatabase parses back. Each word is written as one line from
    /// Word.SaveString, walking the sublists in order.
    /// </summary>
    public IEnumerator SaveDatabaseList(WordDB db, int ind)
    {
        string basePath = Application.persistentDataPath + "/Databases/" + db.name + "/";

        WordAlphaList list = db.lists[ind];
        string path = basePath + "words" + Utility.AddZeros(list.length, 2) + ".txt";
        int step = 0;
        int maxSteps = 1000;
        Word word;

        StreamWriter wordWriter = File.CreateText(path);
        for (int j = 0; j < list.lists.Count; j++)
        {
            Wordlist list2 = list.lists[j];
            for (int k = 0; k < list2.words.Count; k++)
            {
                word = list2.words[k];
                wordWriter.WriteLine(word.SaveString());
                step++;
                if (step < maxSteps) continue;
                step = 0;
                yield return null;
            }
        }
        wordWriter.Close();
        saveCount++;

        yield return null;
    }


    /// <summary>
    /// Reads word files only if the database has no buckets yet; otherwise it goes straight to
    /// linking. Each file's length comes from the two characters after "words" in its name, so
    /// words07 gives 7, and each file gets its own reader coroutine. Progress is 0.9 times the
    /// share of files finished, so 4 of 8 done shows 0.45. After the alphagram files load,
    /// alphagrams are linked, the word files rewritten, a full search run, and loaded set.
    /// </summary>
    public IEnumerator LoadDatabase(int dbIndex)
    {
        loadCount = 0;
        loadingHoursPassed = 0;

        WordDB db = databases[dbIndex];
        string loadString = "Loading Database " + db.name + "...";
        if (db.lists.Count == 0)
        {
            string path = Application.persistentDataPath + "/Databases/" + db.name + "/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string[] files = Directory.GetFiles(path, "words??.txt");
            if (files.Length > 0)
            {
                // The first matched file's age in hours is shared by every word loaded in this
                // call.
                if (File.Exists(files[0]))
                    loadingHoursPassed = Utility.HoursPassed(System.DateTime.Now, File.GetLastWriteTime(files[0]));
            }
            int count = files.Length;
            string lenStr;
            int len;
            for (int i = 0; i < count; i++)
            {
                lenStr = Path.GetFileNameWithoutExtension(files[i]);
                lenStr = lenStr.Substring(5, 2);
                len = int.Parse(lenStr);
                WordAlphaList list = db.InsertListAndLength(len);
                StartCoroutine(LoadDatabaseList(db, list, files[i]));
            }

            while (loadCount < count)
            {
                wordCrow.UpdateProgressDialog("Loaded : " + loadCount.ToString() + "/" + count.ToString(), 0.9f * (1f*loadCount) / (1f * count), loadString);
                yield return null;
            }
            yield return LoadAlphaLists(db);
        }

        wordCrow.UpdateProgressDialog("Loaded Words", 0.9f, loadString);
        yield return wordCrow.halfSecondWait;

        wordCrow.UpdateProgressDialog("Linking Alphagrams", 0.92f, loadString);
        yield return LinkAlphagramsAndWordsCRT(db);

        wordCrow.UpdateProgressDialog("Saving", 0.94f, loadString);
        yield return SaveDatabase(db);

        wordCrow.UpdateProgressDialog("Performing Full Search", 0.96f, loadString);
        yield return wordCrow.FindWordsCRT(db);

        wordCrow.UpdateProgressDialog("Done!", 1f, loadString);
        db.loaded = true;

        yield return null;
    }

    /// <summary>
    /// Adds a Word built from each non-blank line and the shared loadingHoursPassed, yielding every
    /// 1000 words; loadCount rises when the file is done.
    /// </summary>
    public IEnumerator LoadDatabaseList(WordDB db, WordAlphaList list, string path)
    {
        int maxSteps = 1000;
        int step = 0;
        int loaded = 0;

        string line;

        StreamReader wordReader = File.OpenText(path);
        while (!wordReader.EndOfStream)
        {
            line = wordReader.ReadLine();
            if (string.IsNullOrEmpty(line) || string.IsNullOrWhiteSpace(line)) continue;
            list.Add(new Word(line, loadingHoursPassed));
            step++;
            if (step < maxSteps) continue;

            loaded += step;
            step = 0;
            yield return null;
        }
        wordReader.Close();
        loadCount++;

        yield return null;
    }

    /// <summary>
    /// Starts one linker per length, pairing lists[i] with alphaLists[i], so alphaLists must have
    /// at least as many entries as lengths. It then waits for linkageCount to return to zero.
    /// </summary>
    public IEnumerator LinkAlphagramsAndWordsCRT(WordDB db)
    {
        linkageCount = 0;
        for (int i = 0; i<db.lengths.Count; i++)
        {
            linkageCount++;
            StartCoroutine(LinkAlphagramsAndWordsCRT(db, db.lists[i], db.alphaLists[i]));
        }
        while (linkageCount > 0) yield return null;
    }

    /// <summary>
    /// For each alphagram, finds each recorded word by its text and word index and links them both
    /// ways: the word points at the alphagram, and the alphagram's linkedWords gains the word.
    /// Words not found are left out, so linkedWords can be shorter than number. Yields when i is a
    /// multiple of 1000, including the first alphagram.
    /// </summary>
    public IEnumerator LinkAlphagramsAndWordsCRT(WordDB db, WordAlphaList wordList, AlphagramList alphaList)
    {
        int step = 1000;
        for (int i = 0; i<alphaList.alphagrams.Count; i++)
        {
            Alphagram alpha = alphaList.alphagrams[i];
            for (int j = 0; j < alpha.number; j++)
            {
                Word word = wordList.FindWord(alpha.words[j], alpha.wordIndices[j]);
                if (word != null)
                {
                    word.linkedAlphagram = alpha;
                    alpha.linkedWords.Add(word);
                }
            }

            if (i % step != 0) continue;
            yield return null;
        }
        linkageCount--;
        yield return null;
    }

    /// <summary>
    /// Sorts the letters of str by char value in the shared buffer, so TEA gives AET; words with
    /// the same letters share this key.
    /// </summary>
    public string Alphagram(string str)
    {
        sortingList.Clear();
        sortingList.AddRange(str);
        sortingList.Sort();
        return new string(sortingList.ToArray());
    }
}
