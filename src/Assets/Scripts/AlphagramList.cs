/*
 * Keeps the alphagrams for one word length with a parallel list of their keys. Lookup finds the
 * key's position in alphaStrings and returns the alphagram at that same position, or null.
 */
using System.Collections.Generic;

[System.Serializable]
public class AlphagramList
{
    public int length;
    public List<string> alphaStrings;
    public List<Alphagram> alphagrams;

    public AlphagramList()
    {
        alphaStrings = new List<string>();
        alphagrams = new List<Alphagram>();
    }

    public void Add(string saveString)
    {
        Alphagram alpha = new Alphagram();
        alpha.LoadSaveString(saveString);
        alphagrams.Add(alpha);
        alphaStrings.Add(alpha.alpha);
    }

    public Alphagram FindAlphagram(string alp)
    {
        alp = alp.ToUpper();
        var ind = alphaStrings.IndexOf(alp);
        if (ind >= 0)
        {
            return alphagrams[ind];
        }
        return null;
    }
}
