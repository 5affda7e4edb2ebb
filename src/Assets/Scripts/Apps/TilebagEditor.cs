/*
 * Edits tile bags on screen: the active Tilebag is drawn as a column-major grid of TileInfoBox
 * widgets inside tileView, and bags are saved as text files in a Tilebags folder under
 * Application.persistentDataPath, one TileInfo save string per line. AssignObjects caches the
 * named GUI pieces and wires the manager and default-menu buttons; StartCall then measures the
 * layout, wires the other buttons and lists the save files. savedBags and savedBagNames are
 * parallel lists keyed by file name, and each manager row shares its index with a saved bag so
 * ButtonClicked can map a click back to a file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;
using System.Collections.Generic;

public class TilebagEditor : App
{
	/// <summary>
	/// Boxes placed in the grid, in the same order as the active bag's tiles; boxes past the bag's
	/// count stay here hidden and are reused first.
	/// </summary>
	private List<TileInfoBox> tiles;
	private List<TileInfoBox> tilePool;
	private List<string> tileLetters;
	private List<Tilebag> savedBags;
	private List<string> savedBagNames;

	private List<GUIObject> savefileBoxes;

	private Tilebag activeTilebag;
	private GUIObject tileView;
	private GUIObject tileInfoAddBox;
	/// <summary>
	/// Widget bound to tileInfoAddBox that holds the entry the Add button copies into the bag; it
	/// is never put in tiles.
	/// </summary>
	private TileInfoBox tileAdditionInfo;
	private GUIObject saveButton;
	private GUIObject backButton;
	private GUIObject addButton;
	private GUIObject managerButton;
	private GUIObject clearButton;
	private GUIObject defaultButton;

	private GUIObject managerScreen;

	private TMP_InputField filenameInput;
	private TMP_InputField managerFilenameInput;

	private Vector2 tileInfoBoxSize;
	/// <summary>
	/// Number of boxes stacked in each grid column before a new column starts.
	/// </summary>
	private int tileViewRows;

	private GUIObject savefileBoxPrefab;
	private float savefileBoxHeight;
	private GUIObject savefileSelected;

	private GUIObject defaultMenu;
	private GUIObject defaultButtonPrefab;
	private GUIObject[] defaultButtons;
	private Vector2 defaultButtonSize;
	private GUIObject defaultSelected;

	private string saveFolder;

	private static string[] DEFAULTS = new string[] {"English", "Japanese"};

	public override void StartCall(WordCrow wc)
	{
		base.StartCall(wc);

		saveFolder = Application.persistentDataPath + "/Tilebags/";
		activeTilebag = new Tilebag();
		tiles = new List<TileInfoBox>();
		tilePool = new List<TileInfoBox>();
		tileLetters = new List<string>();
		savedBags = new List<Tilebag>();
		savedBagNames = new List<string>();
		savefileBoxes = new List<GUIObject>();

		// The screen is measured and wired only when AssignObjects found a TileAddBox; otherwise
		// just the lists are created.
		if (tileInfoAddBox != null)
		{
			tileInfoBoxSize = tileInfoAddBox.rects[0].sizeDelta;
			// Example: a 500-high viewport with 120-high boxes gives ceil(4.17) = 5 boxes per
			// column.
			tileViewRows = Mathf.CeilToInt(tileView.rects[0].rect.size.y / tileInfoBoxSize.y);

			// The add box's delete button is hidden because it has no bag entry to remove; grid
			// copies turn it back on when instantiated.
			tileInfoAddBox.buttons[0].gameObject.SetActive(false);
			tileAdditionInfo = new TileInfoBox(tileInfoAddBox);
			tileAdditionInfo.Sync(new TileInfo("A", 1, 9));

			savefileBoxHeight = savefileBoxPrefab.rects[0].sizeDelta.y;

			savefileBoxPrefab.Active(false);

			addButton.buttons[0].onClick.AddListener(() => AddTileInfo());
			saveButton.buttons[0].onClick.AddListener(() => SaveTilebag());
			managerButton.buttons[0].onClick.AddListener(() => OpenManager(true));
			backButton.buttons[0].onClick.AddListener(() => ShutdownCall());
			clearButton.buttons[0].onClick.AddListener(() => ClearTilebag());
			defaultButton.buttons[0].onClick.AddListener(() => OpenDefaultMenu(true));

			defaultMenu.Active(false);
			managerScreen.Active(false);
			SyncSaveFiles();
		}
	}

	public void ClearTilebag()
	{
		if (activeTilebag != null)
		{
			activeTilebag.Clear();
			SyncTilebag();
		}
	}

	// Add tile info from the menu
	public void AddTileInfo()
	{
		// Tilebag.AddTileInfo copies the box's TileInfo, so later edits in the add box leave the
		// added entry alone; if the bag already holds those letters, that entry's value and amount
		// are overwritten instead.
		if (tileLetters.IndexOf(tileAdditionInfo.letterInput.text) < 0)
			activeTilebag.AddTileInfo(tileAdditionInfo);

		SyncTilebag();
	}

	// Turns the save/load menu on or off
	public void OpenManager(bool b)
	{
		managerScreen.Active(b);
	}

	public void OpenDefaultMenu(bool b)
	{
		defaultMenu.Active(b);
		// Default buttons are built once, on first opening, and reused afterwards.
		if (b && defaultButtons == null) // create all the buttons if we haven't yet
		{
			defaultButtons = new GUIObject[DEFAULTS.Length];

			int rowWidth = Mathf.FloorToInt(defaultMenu.rects[1].rect.width / defaultButtonSize.x);

			for (int i = 0; i < DEFAULTS.Length; i ++)
			{
				var btn = Instantiate(defaultButtonPrefab.gameObject, defaultMenu.rects[1]).GetComponent<GUIObject>();
				defaultButtons[i] = btn;

				btn.Active(true);
				btn.index = i;
				// Buttons fill rows left to right: with rowWidth 3, i = 4 lands at (1 × width, 1 ×
				// height).
				btn.rects[0].anchoredPosition = new Vector2(i % rowWidth * defaultButtonSize.x, (i / rowWidth) * defaultButtonSize.y);
				// Each listener gets its own copy of i, since the for-loop variable is shared by
				// every iteration.
				int ind = i;
				btn.buttons[0].onClick.AddListener(() => ButtonClicked(ind, "D"));
				btn.texts[0].SetText(DEFAULTS[i]);
			}
		}
	}

	// Syncs a new tilebag to be displayed
	public void SyncTilebag(Tilebag bag)
	{
		activeTilebag = bag;
		SyncTilebag();
	}

	// Updates the TileInfoBoxes to show new data
	public void SyncTilebag()
	{
		// Box.Sync points each box at the bag's own TileInfo object, so values typed into a box
		// change the bag directly.
		int tbCount = activeTilebag.tiles.Count;
		for (int i = 0; i < tbCount; i ++)
		{
			TileInfo info = activeTilebag.tiles[i];

			GUIObject obj;
			GameObject go;
			TileInfoBox box;

			if (i < tiles.Count)
			{
				box = tiles[i];
				obj = box.box;
				go = obj.gameObject;
			}
			else
			{
				int poolCount = tilePool.Count;
				if (poolCount > 0)
				{
					box = tilePool[poolCount-1];
					obj = box.box;
					go = obj.gameObject;

					tilePool.RemoveAt(poolCount-1);
				}
				else
				{
					obj = Instantiate(tileInfoAddBox, tileView.rects[1]);
					go = obj.gameObject;
					obj.buttons[0].gameObject.SetActive(true);
					box = new TileInfoBox(obj);
					TileInfoBox tbox = box;
					// DeleteBox removes by tbox.index, which this method reassigns on every sync.
					box.deleteButton.onClick.AddListener(() => DeleteBox(tbox));
					// This listener runs after the end-edit handler the box added in its
					// constructor, so tileInfo.letters is already updated when it is copied into
					// the bag's tileLetters, keeping lookups by letters in step.
					box.letterInput.onEndEdit.AddListener((string str) => activeTilebag.tileLetters[tbox.index] = tbox.tileInfo.letters);

					// Top-left anchors make anchoredPosition an offset from the content's top-left
					// corner, with lower rows at negative y.
					obj.rects[0].anchorMax = new Vector2(0, 1);
					obj.rects[0].anchorMin = new Vector2(0, 1);
					obj.rects[0].pivot = new Vector2(0, 1);
				}
				tiles.Add(box);
			}

			go.SetActive(true);
			// Column-major placement: with 5 rows, i = 7 sits in column 1, row 2, at (width, -2 ×
			// height).
			obj.rects[0].anchoredPosition = new Vector2(i / tileViewRows * tileInfoBoxSize.x, (i % tileViewRows) * -tileInfoBoxSize.y);

			box.Sync(info);
			box.index = i;
		}

		// Surplus boxes are only hidden and stay in tiles, so the next sync reuses them before the
		// pool.
		for (int i = tbCount; i < tiles.Count; i ++)
		{
			var tb = tiles[i];
			tb.box.Active(false);
		}

		// Example: 12 tiles in 5 rows give a height of 5 box heights and a width of ceil(2.4) = 3
		// box widths; fewer tiles than rows shrink the height to fit.
		float sy;
		if (tbCount >= tileViewRows)
			sy = tileViewRows * tileInfoBoxSize.y;
		else
			sy = tbCount * tileInfoBoxSize.y;
		float sx = Mathf.Ceil((1f*tbCount)/tileViewRows) * tileInfoBoxSize.x;
		tileView.rects[1].sizeDelta = new Vector2(sx, sy);
	}

	// Saves a tilebag using the input filename
	public void SaveTilebag()
	{
		SaveTilebag(filenameInput.text);
	}

	// Save a tilebag
	public void SaveTilebag(string filename)
	{
		// An empty name does nothing; otherwise the whole file is rewritten.
		if (filename.Length > 0)
		{
			string path = saveFolder + filename + ".txt";
			int count = activeTilebag.tiles.Count;
			string[] content = new string[count];
			for (int i = 0; i < count; i ++)
			{
				content[i] = activeTilebag.tiles[i].SaveString();
			}
			File.WriteAllLines(path, content);

			// The in-memory list is then matched: a name owned by a different saved bag gets the
			// tiles copied into it and that bag becomes active, the active bag's own slot is left
			// alone, and a new name gets a fresh copy appended and made active.
			int ind = savedBagNames.IndexOf(filename);
			if (ind >= 0)
			{
				if (ind != activeTilebag.index)
				{
					savedBags[ind].Overwrite(activeTilebag);
					activeTilebag = savedBags[ind];
				}
			}
			else
			{
				Tilebag bag = new Tilebag(filename);
				bag.Overwrite(activeTilebag);
				activeTilebag = bag;
				savedBagNames.Add(filename);
				savedBags.Add(activeTilebag);
			}

			SummonPopup("Saved Tilebag!");
			// Re-listing refreshes the date shown for this file and clears the row selection.
			SyncSaveFiles();
		}
	}

	public void DeleteTilebag()
	{
	}

	// Loads a tilebag using the input filename
	public void LoadTilebag()
	{
		LoadTilebag(managerFilenameInput.text);
	}

	// Load a tilebag
	public void LoadTilebag(string filename)
	{
		if (filename.Length > 0)
		{
			string path = saveFolder + filename + ".txt";
			// A missing file leaves everything unchanged and the manager open.
			if (File.Exists(path))
			{
				Tilebag bag;

				int ind = savedBagNames.IndexOf(filename);
				if (ind >= 0) // Already loaded, and we're going to overwrite what's loaded
				{
					// Reusing the existing entry keeps the same object in savedBags, so its index
					// and row stay valid; its date is not refreshed here.
					bag = savedBags[ind];
					bag.Clear();
				}
				else
				{
					bag = new Tilebag(filename, File.GetLastWriteTime(path));
					savedBags.Add(bag);
					savedBagNames.Add(filename);
				}

				// Lines are appended unchecked, so duplicate letters in a file stay duplicates;
				// each line must hold letters, value and amount separated by underscores, or
				// TileInfo parsing throws.
				string[] content = File.ReadAllLines(path);
				for (int i = 0; i < content.Length; i ++)
				{
					bag.AddTileInfoFast(content[i]);
				}
				bag.loaded = true;

				activeTilebag = bag;
				SyncTilebag();

				managerScreen.Active(false);
			}
		}
	}

	// Deletes the box
	public void DeleteBox(TileInfoBox box)
	{
		// Removes from both parallel lists at the same position; box.index is valid because
		// SyncTilebag sets it whenever it places a box.
		activeTilebag.tiles.RemoveAt(box.index);
		activeTilebag.tileLetters.RemoveAt(box.index);

		SyncTilebag();
	}

	public void LoadDefault()
	{
		// Does nothing until a default button has been selected through ButtonClicked.
		if (defaultSelected != null)
		{
			activeTilebag = Utility.GenerateTilebag(DEFAULTS[defaultSelected.index]);
			SyncTilebag();
			defaultMenu.Active(false);
		}
	}

	public void SyncSaveFiles()
	{
		// The Tilebags folder must already exist, since Directory.GetFiles throws
		// DirectoryNotFoundException otherwise. Files are matched to bags by name without
		// extension; known entries only get their date refreshed, and entries whose file is gone
		// are kept.
		string[] files = Directory.GetFiles(saveFolder, "*.txt");

		for (int i = 0; i < files.Length; i ++)
		{
			string name = Path.GetFileNameWithoutExtension(files[i]);

			int ind = savedBagNames.IndexOf(name);
			if (ind < 0)
			{
				savedBags.Add(new Tilebag(name, File.GetLastWriteTime(files[i])));
				savedBagNames.Add(name);
			}
			else
			{
				savedBags[ind].date = File.GetLastWriteTime(files[i]);
			}
		}

		for (int i = 0; i < savedBags.Count; i ++)
		{
			GUIObject obj;
			GameObject go;
			// Rows are reused in order and created only when there are more bags than rows.
			if (i < savefileBoxes.Count)
			{
				obj = savefileBoxes[i];
				go = obj.gameObject;
			}
			else
			{
				go = Instantiate(savefileBoxPrefab.gameObject, managerScreen.rects[1]);
				obj = go.GetComponent<GUIObject>();
				savefileBoxes.Add(obj);
				int ind = i;
				obj.buttons[0].onClick.AddListener(() => ButtonClicked(ind, "S"));
			}

			savedBags[i].index = i;
			obj.index = i;

			go.SetActive(true);
			obj.texts[0].SetText(savedBags[i].name);
			obj.texts[1].SetText(savedBags[i].date.ToString());
			obj.images[0].gameObject.SetActive(false);
			// Rows stack downward, one row height apart.
			obj.rects[0].anchoredPosition = new Vector2(0, -savefileBoxHeight*i);
		}

		for (int i = savedBags.Count; i < savefileBoxes.Count; i ++)
		{
			savefileBoxes[i].Active(false);
		}

		// Rows were re-indexed above, so any earlier selection is dropped.
		savefileSelected = null;
	}

	public override void ButtonClicked(int ind, string code)
	{
		// "D" comes from the default-menu buttons; every other code is treated as a save-file row.
		if (code[0] == 'D')
		{
			if (defaultSelected != null)
			{
				if (defaultSelected.index != ind)
				{
					defaultSelected.images[0].color = Color.white;
					defaultSelected = defaultButtons[ind];
					defaultSelected.images[0].color = Color.green;
				}
			}
			else
			{
				defaultSelected = defaultButtons[ind];
				defaultSelected.images[0].color = Color.green;
			}
		}
		else // S
		{
			if (savefileSelected != null)
			{
				// Clicking the item that is already selected changes nothing.
				if (savefileSelected.index != ind)
				{
					savefileSelected.images[0].gameObject.SetActive(false);
					savefileSelected = savefileBoxes[ind];
					savefileSelected.images[0].gameObject.SetActive(true);
				}
			}
			else
			{
				savefileSelected = savefileBoxes[ind];
				savefileSelected.images[0].gameObject.SetActive(true);
			}

			if (savefileSelected != null)
			{
				// The selected name is copied into both filename fields, so Save and the manager's
				// Load and Save then act on that file.
				filenameInput.text = savedBagNames[savefileSelected.index];
				managerFilenameInput.text = filenameInput.text;
			}
		}
	}

	public override void AssignObjects()
	{
		for (int i = 0; i < objects.Count; i ++)
		{
			GUIObject obj = objects[i];
			switch (obj.name)
			{
			case "TileAddBox":
			{
				tileInfoAddBox = obj;
				break;
			}
			case "TileView":
			{
				tileView = obj;
				break;
			}
			case "Add":
			{
				addButton = obj;
				break;
			}
			case "Manager":
			{
				managerButton = obj;
				break;
			}
			case "Save":
			{
				saveButton = obj;
				break;
			}
			case "Back":
			{
				backButton = obj;
				break;
			}
			case "Clear":
			{
				clearButton = obj;
				break;
			}
			case "Default":
			{
				defaultButton = obj;
				break;
			}
			case "FilenameInput":
			{
				filenameInput = obj.GetComponent<TMP_InputField>();
				break;
			}
			case "ManagerScreen":
			{
				managerScreen = obj;
				managerScreen.Active(false);
				managerFilenameInput = obj.rects[2].GetComponent<TMP_InputField>();

				// Manager buttons 0, 2 and 3 close the screen, load the name typed in its own
				// field and save under that name.
				managerScreen.buttons[0].onClick.AddListener(() => OpenManager(false));
				managerScreen.buttons[1].onClick.AddListener(() => DeleteTilebag());
				managerScreen.buttons[2].onClick.AddListener(() => LoadTilebag());
				managerScreen.buttons[3].onClick.AddListener(() => SaveTilebag(managerFilenameInput.text));
				break;
			}
			case "DefaultMenu":
			{
				defaultMenu = obj;

				defaultMenu.buttons[0].onClick.AddListener(() => OpenDefaultMenu(false));
				defaultMenu.buttons[1].onClick.AddListener(() => LoadDefault());
				break;
			}
			case "DefaultPrefab":
			{
				defaultButtonPrefab = obj;
				// The prefab's size sets the grid spacing of the default buttons, and the prefab
				// itself is hidden so only its copies show.
				defaultButtonSize = defaultButtonPrefab.rects[0].sizeDelta;
				defaultButtonPrefab.Active(false);
				break;
			}
			case "TilebagSaveBar":
			{
				savefileBoxPrefab = obj;
				break;
			}
			default:
			{
						
				break;
			}
			}
		}
	}
}
