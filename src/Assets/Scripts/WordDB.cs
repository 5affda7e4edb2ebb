/*
 * Holds one word database: word lists bucketed by length, where lengths[i] gives the length of
 * lists[i] and, once built, alphaLists[i] holds that length's alphagrams. Lookups pick the bucket
 * by string length and delegate to it, so the three lists must stay index-aligned. Buckets are
 * added either in arrival order or in ascending length order.
 */
using System.Collections.Generic;

[System.Serializable]
public class WordDB
{
    public string name;
    public string date;
    public int dbIndex;
    public List<WordAlphaList> lists;
    public List<AlphagramList> alphaLists;
    public List<int> lengths;
    public List<Word> fullWordList;
    public Quiz activeQuiz;
    public bool loaded;
    public bool active;

    int currentLen;
    int currentLenIndex;


    public WordDB()
    {
        lists = new List<WordAlphaList>();
        alphaLists = new List<AlphagramList>();
        fullWordList = new List<Word>();
        lengths = new List<int>();
        currentLen = -1;
        currentLenIndex = -1;
        loaded = false;
        active = false;
    }

    /// <summary>
    /// Expects words already grouped by length. A new bucket opens whenever a word's length differs
    /// from the previous word's, and currentLenIndex, starting at -1, points at the newest bucket.
    /// </summary>
    public void AddWordOrdered(string str, int type)
    {
        Word word = new Word();
        word.LoadString(str, type);

        int len = word.word.Length;
        if (currentLen != len)
        {
            lists.Add(new WordAlphaList(len));
            lengths.Add(len);
            currentLen = len;
            currentLenIndex++;
        }

        lists[currentLenIndex].Add(word);
    }

    /// <summary>
    /// Returns the position that keeps lengths ascending: the first entry longer than len, else the
    /// end. With lengths 2,3,5, a len of 4 gives 2, and a len of 3 also gives 2, placing it after
    /// the existing 3.
    /// </summary>
    public int InsertLength(int len)
    {
        if (lengths.Count <= 0)
        {
            return 0;
        }
        for (int i = 0; i < lengths.Count; i++)
        {
            if (len < lengths[i])
            {
                return i;
            }
        }
        return lengths.Count;
    }

    /// <summary>
    /// Same search as InsertLength, but it also inserts a new bucket there; an existing bucket of
    /// that length is not reused.
    /// </summary>
    public WordAlphaList InsertListAndLength(int len)
    {
        WordAlphaList list = new WordAlphaList(len);
        if (lengths.Count <= 0)
        {
            lists.Add(list);
            lengths.Add(len);
            return list;
        }
        for (int i = 0; i < lengths.Count; i++)
        {
            if (len < lengths[i])
            {
                lists.Insert(i, list);
                lengths.Insert(i, len);
                return list;
            }
        }
        lists.Add(list);
        lengths.Add(len);
        return list;
    }

    public int IndexOf(string w)
    {
        int ind = lengths.IndexOf(w.Length);
        if (ind >= 0)
        {
            return lists[ind].IndexOf(w);
        }
        return -1;
    }

    public Word FindWord(string w)
    {
        int ind = lengths.IndexOf(w.Length);
        if (ind >= 0)
        {
            return lists[ind].FindWord(w);
        }
        return null;
    }

    public Alphagram FindAlphagram(string a)
    {
        int ind = lengths.IndexOf(a.Length);
        if (ind >= 0)
        {
            return alphaLists[ind].FindAlphagram(a);
        }
        return null;
    }

    public List<Word> FindWords(string alp)
    {
        Alphagram alphagram = FindAlphagram(alp);
        if (alphagram != null)
        {
            return alphagram.linkedWords;
        }
        return null;
    }

    public List<Word> FindWords(Alphagram alp)
    {
        if (alp != null)
        {
            return alp.linkedWords;
        }
        return null;
    }

    /// <summary>
    /// Copies the alphagram's linked words into a new question, so numAnagrams counts only words
    /// that were linked earlier.
    /// </summary>
    public Question GenerateQuestion(Alphagram alpha)
    {
        Question q = new Question(alpha);
        q.words.AddRange(alpha.linkedWords);
        q.numAnagrams = q.words.Count;
        return q;
    }
}
