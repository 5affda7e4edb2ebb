/*
 * Holds one tile set in memory. Tilebag keeps TileInfo entries (letters, point value, count)
 * alongside a parallel tileLetters list, so finding an entry by its letters is a plain IndexOf on
 * strings; both lists must stay the same length and order. The AddTileInfo overloads replace the
 * entry that has the same letters or append a copy, while the AddTileInfoFast overloads append
 * with no check. TileInfo turns to and from one "letters_value_amount" line, which is the format
 * the editor writes to and reads from save files.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Data Classes

public class Tilebag
{
	public List<TileInfo> tiles;
	public List<string> tileLetters; // Just to make searching the lists easier
	public string name; // name is also its filename
	public System.DateTime date;
	public bool loaded;

	/// <summary>
	/// Position of this bag in the editor's saved list; it stays -1 until the editor lists it, and
	/// it is compared with that list's index when saving.
	/// </summary>
	public int index;

	public Tilebag(string n = "")
	{
		tiles = new List<TileInfo>();
		tileLetters = new List<string>();
		name = n;
		loaded = false;
		date = DateTime.Now;
		index = -1;
	}

	public Tilebag(string n, DateTime d)
	{
		tiles = new List<TileInfo>();
		tileLetters = new List<string>();
		name = n;
		loaded = false;
		date = d;
		index = -1;
	}

	// Clears all loaded data
	public void Clear()
	{
		tiles.Clear();
		tileLetters.Clear();
		loaded = false;
	}

	public void Overwrite(Tilebag bag)
	{
		Clear();
		// Each entry goes through AddTileInfoFast, which builds new TileInfo objects, so the two
		// bags share no entries; this bag's name, date and index are left as they were.
		for (int i = 0; i < bag.tiles.Count; i ++)
		{
			AddTileInfoFast(bag.tiles[i]);
		}
	}

	// Add TileInfo
	public void AddTileInfo(TileInfoBox box)
	{
		AddTileInfo(box.tileInfo);
	}

	// Add the TileInfo a string represents
	public void AddTileInfo(string str)
	{
		string[] args = str.Split('_');
		// Strings with fewer than three fields are ignored and extra fields are dropped; a
		// non-numeric value or amount makes int.Parse throw.
		if (args.Length >= 3)
		{
			AddTileInfo(args[0], int.Parse(args[1]), int.Parse(args[2]));
		}
	}

	// Add a new TileInfo
	public void AddTileInfo(string letter, int value, int amount)
	{
		int ind = tileLetters.IndexOf(letter);
		if (ind >= 0)
		{
			tiles[ind].letters = letter;
			tiles[ind].value = value;
			tiles[ind].amount = amount;
		}
		else
		{
			tiles.Add(new TileInfo(letter, value ,amount));
			tileLetters.Add(letter);
		}
	}

	// Add a new TileInfo
	public void AddTileInfo(TileInfo info)
	{
		int ind = tileLetters.IndexOf(info.letters);
		if (ind >= 0)
		{
			tiles[ind].letters = info.letters;
			tiles[ind].value = info.value;
			tiles[ind].amount = info.amount;
		}
		else
		{
			tiles.Add(new TileInfo(info.letters, info.value ,info.amount));
			tileLetters.Add(info.letters);
		}
	}

	public void AddTileInfoFast(TileInfoBox box)
	{
		AddTileInfoFast(box.tileInfo);
	}

	public void AddTileInfoFast(TileInfo info)
	{
		tiles.Add(new TileInfo(info.letters, info.value ,info.amount));
		tileLetters.Add(info.letters);
	}

	public void AddTileInfoFast(string letter, int value, int amount)
	{
		tiles.Add(new TileInfo(letter, value ,amount));
		tileLetters.Add(letter);
	}

	public void AddTileInfoFast(string str)
	{
		TileInfo info = new TileInfo(str);
		tiles.Add(info);
		tileLetters.Add(info.letters);
	}
}

public class TileInfo
{
	public string letters;
	public int value;
	public int amount;

	public TileInfo()
	{
		letters = "";
		value = 0;
		amount = 0;
	}

	public TileInfo(string l, int v, int a)
	{
		letters = l;
		value = v;
		amount = a;
	}

	public TileInfo(string str)
	{
		LoadString(str);
	}

	public string SaveString()
	{
		// Example: letters "QU", value 10, amount 1 gives "QU_10_1"; TileInfoBox strips '_' from
		// typed letters, which keeps this split unambiguous.
		return letters + "_" + value + "_" + amount;
	}

	public void LoadString(string str)
	{
		// "QU_10_1" splits into "QU", "10" and "1"; fewer than three parts or non-integer value or
		// amount make this throw.
		string[] data = str.Split('_'); // 0 = letters, 1 = value, 2 = amount
		letters = data[0];
		value = int.Parse(data[1]);
		amount = int.Parse(data[2]);
	}
}
