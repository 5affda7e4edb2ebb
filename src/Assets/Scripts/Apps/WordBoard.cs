/*
 * Gathers the references a two-player board screen uses: AssignObjects matches each GUIObject by
 * name and caches the board, the admin box, both player panels and both racks, plus rect children
 * and input fields taken from them. StartCall only runs the base App setup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class WordBoard : App
{
	private GUIObject board;
	private RectTransform boardContent;
	private RectTransform boardTileParent;
	private RectTransform boardSquareParent;

	private GUIObject adminBox;

	private GUIObject p1Box;
	private GUIObject p1Rack;
	private GUIObject p2Box;
	private GUIObject p2Rack;
	private RectTransform p1TileArea;
	private RectTransform p2TileArea;

	private TMP_InputField p1NameInput;
	private TMP_InputField p2NameInput;
	private TMP_InputField p1ScoreInput;
	private TMP_InputField p2ScoreInput;

	public override void StartCall(WordCrow wc)
	{
		base.StartCall(wc);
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
				break;
			}
			case "Board":
			{
				board = obj;
				// The Board object's rects 1, 2 and 3 are taken as content, square parent and tile
				// parent, so its rects array must keep that order.
				boardContent = obj.rects[1];
				boardSquareParent = obj.rects[2];
				boardTileParent = obj.rects[3];
				break;
			}
			case "AdminBox":
			{
				adminBox = obj;
				break;
			}
			case "Player1":
			{
				p1Box = obj;
				// Each player panel must have its name field at rects[1] and its score field at
				// rects[2].
				p1NameInput = obj.rects[1].GetComponent<TMP_InputField>();
				p1ScoreInput = obj.rects[2].GetComponent<TMP_InputField>();
				break;
			}
			case "Player2":
			{
				p2Box = obj;
				p2NameInput = obj.rects[1].GetComponent<TMP_InputField>();
				p2ScoreInput = obj.rects[2].GetComponent<TMP_InputField>();
				break;
			}
			case "P1Rack":
			{
				p1Rack = obj;
				p1TileArea = obj.rects[1];
				break;
			}
			case "P2Rack":
			{
				p2Rack = obj;
				p2TileArea = obj.rects[1];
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
