/*
 * Checks typed words and shows the verdict. StartCall wires the back, check and close buttons,
 * using the fields AssignObjects found by name, and StartupCall clears the input and hides the
 * result panel. Checking uppercases the input, asks wordCrow whether it is valid and fades in a
 * green or red result panel; closing fades it out and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class WordJudge : App
{
	private const string VALID_TEXT = "Yes, this play is valid!";
	private const string INVALID_TEXT = "Sorry, this play is invalid.";

	private GUIObject resultScreen;
	private GUIObject judgeScreen;
	private TMP_InputField wordInput;
	private GUIObject backButton;
	private GUIObject checkButton;

	public override void StartCall(WordCrow wc)
	{
		base.StartCall(wc);

		backButton.buttons[0].onClick.AddListener(() => ShutdownCall());
		checkButton.buttons[0].onClick.AddListener(() => StartCoroutine(CheckWordsCRT()));
		resultScreen.buttons[0].onClick.AddListener(() => StartCoroutine(CloseResultScreenCRT()));
	}

	public override void StartupCall()
	{
		base.StartupCall();

		wordInput.text = "";
		resultScreen.Active(false);
	}

	public override void AssignObjects()
	{
		for (int i = 0; i < objects.Count; i ++)
		{
			GUIObject obj = objects[i];
			switch (obj.name)
			{
			case "BackButton":
			{
				backButton = obj;
				break;
			}
			case "CheckButton":
			{
				checkButton = obj;
				break;
			}
			case "JudgeScreen":
			{
				judgeScreen = obj;
				break;
			}
			case "ResultScreen":
			{
				resultScreen = obj;
				break;
			}
			case "WordInput":
			{
				wordInput = obj.GetComponent<TMP_InputField>();
				break;
			}
			default:
			{
						
				break;
			}
			}
		}
	}

	// Evaluates the words in the input box and displays the results
	public IEnumerator CheckWordsCRT()
	{
		wordInput.text = wordInput.text.ToUpper();

		bool isValid;
		// Input with line breaks is split per line and checked with the array overload, which
		// gives a bool; single-line input uses the string overload, where any non-null result
		// counts as valid.
		if (wordInput.text.Contains("\n"))
			isValid = wordCrow.CheckWord(wordInput.text.Split('\n'));
		else
			isValid = wordCrow.CheckWord(wordInput.text) != null;

		resultScreen.texts[0].SetText(wordInput.text);
		// The panel starts fully transparent before it is activated, and its close button stays
		// hidden until the fade-in ends.
		resultScreen.SetAlpha(0);
		resultScreen.buttons[0].gameObject.SetActive(false);
		resultScreen.Active(true);
		if (isValid)
		{
			resultScreen.images[0].color = Color.green;
			resultScreen.texts[1].SetText(VALID_TEXT);
			resultScreen.images[1].sprite = wordCrow.correctIcon;
		}
		else
		{
			resultScreen.images[0].color = Color.red;
			resultScreen.texts[1].SetText(INVALID_TEXT);
			resultScreen.images[1].sprite = wordCrow.wrongIcon;
		}


		float t = 0; // Yeah, I'm doing a crappy linear interpolation, but this is a small thing so whatever
		while (t < 1)
		{
			// Alpha rises by twice the frame time, so the fade lasts about half a second (roughly
			// 30 frames at 60 fps), and it is clamped so it ends at exactly 1.
			t += Time.deltaTime*2;
			if (t >= 1)
				t = 1;
			resultScreen.SetAlpha(t);
			yield return null;
		}
		resultScreen.buttons[0].gameObject.SetActive(true);

		yield return null;
	}

	public IEnumerator CloseResultScreenCRT()
	{
		resultScreen.buttons[0].gameObject.SetActive(false);
		// Mirrors the fade-in: about half a second down to 0, then the panel is deactivated.
		float t = 1; // Yeah, I'm doing a crappy linear interpolation, but this is a small thing so whatever
		while (t > 0)
		{
			t -= Time.deltaTime*2;
			if (t <= 0)
				t = 0;
			resultScreen.SetAlpha(t);
			yield return null;
		}
		resultScreen.Active(false);

		yield return null;
	}
}
