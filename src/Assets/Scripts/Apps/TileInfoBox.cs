using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System;

// Definition for what you can input into the box to manage Tile Data
//
// Has input boxes for:
// 	> Letters
//	> Value
//	> Amount (or way to manage Tile Sources)
// Puts the data into a TileInfo
public class TileInfoBox
{
	public int index;
	public GUIObject box;
	public TileInfo tileInfo;

	public TMP_InputField letterInput;
	public TMP_InputField valueInput;
	public TMP_InputField amountInput;

	public TextMeshProUGUI letterText;
	public TextMeshProUGUI numberText;
	public TextMeshProUGUI countText;

	public Button deleteButton;

	public TileInfoBox(GUIObject b)
	{
		box = b;

		AssignInputField(b.rects[1].GetComponent<TMP_InputField>());
		AssignInputField(b.rects[2].GetComponent<TMP_InputField>());
		AssignInputField(b.rects[3].GetComponent<TMP_InputField>());
		AssignText(b.texts[0]);
		AssignText(b.texts[1]);
		AssignText(b.texts[2]);
		deleteButton = b.buttons[0];
	}

	// Determines where the input field should be stored
	private void AssignInputField(TMP_InputField input)
	{
		switch(input.name[0])
		{
		case 'L':
		{
			letterInput = input;
			break;
		}
		case 'V':
		{
			valueInput = input;
			break;
		}
		default:
		{
			amountInput = input;
			break;
		}
		}

		// Any edit re-validates all three fields against tileInfo.
		input.onEndEdit.AddListener((string str) => SyncTexts());
	}

	// Determines where the text should be stored
	private void AssignText(TextMeshProUGUI txt)
	{
		switch(txt.name[0])
		{
		case 'C':
		{
			countText = txt;
			break;
		}
		case 'L':
		{
			letterText = txt;
			break;
		}
		default:
		{
			numberText = txt;
			break;
		}
		}
	}

	// Converts TileInfo into a string
	public string SaveString()
	{
		return tileInfo.SaveString();
	}

	// Converts a string into TileInfo
	public void LoadString(string str)
	{
		Sync(new TileInfo(str));
	}

	public void Sync(TileInfo info)
	{
		tileInfo = info;
		amountInput.text = info.amount.ToString();
		letterInput.text = info.letters;
		valueInput.text = info.value.ToString();
		SyncTexts();
	}

	/// <summary>
	/// tileInfo must be set by Sync before the first edit. An amount must parse as a positive int
	/// and a letter entry must be non-empty after cleanup; otherwise the field reverts to the
	/// stored value.
	/// </summary>
	public void SyncTexts()
	{
		int inVal; // Should only used for validating inputs

		if (amountInput.text.Length > 0)
		{
			if (int.TryParse(amountInput.text, out inVal) && inVal > 0)
				tileInfo.amount = inVal;
			else
				amountInput.text = tileInfo.amount.ToString();
		}
		else
			amountInput.text = tileInfo.amount.ToString();

		// e.g. "a_b" becomes "AB".
		letterInput.text = letterInput.text.ToUpper();
		letterInput.text = letterInput.text.Replace("_", "");
		if (letterInput.text.Length > 0)
		{
			tileInfo.letters = letterInput.text;
		}
		else
			letterInput.text = tileInfo.letters;

		// Value accepts any int, including zero and negatives.
		if (int.TryParse(valueInput.text, out inVal))
		{
			tileInfo.value = inVal;
		}
		else
			valueInput.text = tileInfo.value.ToString();

		countText.SetText(amountInput.text);
		letterText.SetText(letterInput.text);
		numberText.SetText(valueInput.text);
	}
}
