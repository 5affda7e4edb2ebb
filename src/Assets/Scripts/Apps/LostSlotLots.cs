/*
 * Runs a slot-machine word game made of reels of letter tiles. AssignObjects binds scene objects
 * to fields by name and wires the button listeners. StartCall then creates the lists, seeds a 3x3
 * letter grid in InitGame, builds the reel and tile objects with SyncReels, and shows the letters
 * with SyncTiles. The spin button starts SpinReelsCRT, which runs one SpinReelCRT per reel and
 * waits on the shared reelsSpinning counter. It then builds the upgrade pool, deals three upgrades
 * into the boxes, and slides the upgrade screen in. Finally it waits until a box click sets
 * upgradeSelected or the skip button sets upgradeSkipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleFileBrowser;
using UnityEngine.UI;
using TMPro;

public class LostSlotLots : App{
	//Objects
	private GUIObject slotMachine;
	private RectTransform reelArea;
	private RectTransform reelParent;
	private RectTransform highlightParent;
	private RectTransform leftArrowParent;
	private RectTransform rightArrowParent;

	private GUIObject reelPrefab;
	private GUIObject tilePrefab;
	private GUIObject playerRack;
	private GUIObject healthIcon;
	private GUIObject spinButton;
	private GUIObject tilebagIcon;

	//Variables
	private Vector2 reelSize;
	private Vector2 tileSize;
	private Vector2 reelAreaSize;
	private int NUM_REELS;
	private int VISIBLE_TILES;
	private float reelMinY;
	private List<SlotReel> reels;

	/// <summary>
	/// Letter grid indexed [reel, row]; a null cell makes SlotTile.Set hide that tile.
	/// </summary>
	private TileInfo[,] tiles;

	//Upgrades
	private GUIObject upgradeScreen;
	private GUIObject[] upgradeBoxes;
	private SlotUpgrade[] slotUpgrades;

	/// <summary>
	/// Indexed by the rarity constants below; both arrays hold seven entries, one per rank from
	/// COMMON to UNIQUE.
	/// </summary>
	public static string[] RARITY_STRINGS = new string[]{"Common","Uncommon","Scarce","Rare","Epic","Legendary","Unique"};
	public static Color[] RARITY_COLORS = new Color[]{Color.black, new Color(0.3f,0.3f,0.3f), new Color(0.1f,0.3f,0.9f), new Color(0.1f,0.9f,0.3f), new Color(0.8f,0.8f,0.2f), new Color(1f,0.8f,0f), Color.cyan};

	//Directions
	public const int EAST = 0;
	public const int WEST = 1;
	public const int SOUTHEAST = 2;
	public const int NORTHEAST = 3;
	public const int SOUTHWEST = 4;
	public const int NORTHWEST = 5;

	//Rarity Ranking
	public const int COMMON    = 0;
	public const int UNCOMMON  = 1;
	public const int SCARCE    = 2;
	public const int RARE      = 3;
	public const int EPIC      = 4;
	public const int LEGENDARY = 5;
	public const int UNIQUE    = 6;

	private List<SlotArrow> slotArrows;
	private List<SlotUpgrade> upgradePool;
	private List<SlotUpgrade> availableUpgrades;

	/// <summary>
	/// Set to NUM_REELS when a spin starts; each SpinReelCRT decrements it when its reel settles,
	/// and SpinReelsCRT waits for zero.
	/// </summary>
	private int reelsSpinning;
	/// <summary>
	/// Holds -1 while the upgrade screen waits; UpgradeBoxClicked stores the chosen box index here.
	/// </summary>
	private int upgradeSelected;
	private bool upgradeSkipped;

	//Game Values
	private int MATCH;
	private int ROUND;
	private const int NUM_UPGRADES = 3;


	//Word Row View
	private GUIObject highlightPrefab;
	private GUIObject wordRowPrefab;
	private GUIObject wordView;
	private List<GUIObject> highlights;
	private List<GUIObject> wordRows;
	private List<GUIObject> arrows;

	private float wordRowHeight;

	public override void StartCall(WordCrow wc){
		base.StartCall(wc);
		// With no object named "Reel", every step below is skipped and no lists are created.
		if(reelPrefab == null)return;

		// The upgrade screen takes the resizer's size, so its height is also the slide distance
		// used in SpinReelsCRT.
		upgradeScreen.rects[0].sizeDelta = resizer.sizeDelta;
		upgradeScreen.Active(false);

		//Init Variables
		reels = new List<SlotReel>();
		slotArrows = new List<SlotArrow>();
		upgradePool = new List<SlotUpgrade>();
		availableUpgrades = new List<SlotUpgrade>();

		highlights = new List<GUIObject>();
		wordRows = new List<GUIObject>();
		arrows = new List<GUIObject>();

		wordRowHeight = wordRowPrefab.rects[0].sizeDelta.y;
		wordRowPrefab.Active(false);

		InitGame();

		// SyncReels derives the tile size from this area, so it must be read before SyncReels
		// runs.
		reelAreaSize = reelArea.rect.size;
		reelPrefab.Active(false);
		tilePrefab.Active(false);

		SyncReels();
		SyncTiles();
	}

	/// <summary>
	/// Sets a 3x3 board and adds three east-facing arrows on rows 2, 1 and 0, in that order. The
	/// four corners get two distinct vowels and two distinct consonants in random placement. The
	/// centre gets a third vowel, different from the other two, and the four edge cells stay null.
	/// </summary>
	public void InitGame(){
		NUM_REELS = 3;
		VISIBLE_TILES = 3;

		MATCH = 1;
		ROUND = 1;

		//The East Arrow should be the most powerful, thus start with that one the
		//fastest.
		slotArrows.Add(new SlotArrow(2,EAST));
		slotArrows.Add(new SlotArrow(1,EAST));
		slotArrows.Add(new SlotArrow(0,EAST));

		tiles = new TileInfo[NUM_REELS,VISIBLE_TILES];

		List<char> vowels = new List<char>(){'A','E','I','O','U'};
		List<char> consonants = new List<char>(){'S','T','R','N','D'};
		List<Vector2Int> spots = new List<Vector2Int>(){
			new Vector2Int(0,0),
			new Vector2Int(0,2),
			new Vector2Int(2,0),
			new Vector2Int(2,2)
		};

		// Passes 0 and 1 draw vowels and passes 2 and 3 draw consonants. Removing each drawn
		// letter and spot means no letter repeats and each corner is filled exactly once.
		for(int i=0; i<4; i++){
			int rand;
			char letter;
			if(i<2){
				rand = UnityEngine.Random.Range(0, vowels.Count);
				letter = vowels[rand];
				vowels.RemoveAt(rand);
			}
			else{
				rand = UnityEngine.Random.Range(0, consonants.Count);
				letter = consonants[rand];
				consonants.RemoveAt(rand);
			}

			rand = UnityEngine.Random.Range(0, spots.Count);
			Vector2Int spot = spots[rand];
			spots.RemoveAt(rand);

			tiles[spot.x,spot.y] = new TileInfo(letter.ToString(),1,1);
		}

		int r2 = UnityEngine.Random.Range(0, vowels.Count);
		char l2 = vowels[r2];
		vowels.RemoveAt(r2);
			
		tiles[1,1] = new TileInfo(l2.ToString(),1,1);
	}

	/// <summary>
	/// Deals NUM_UPGRADES distinct pool entries by drawing from a copy without replacement. The
	/// pool must hold at least NUM_UPGRADES entries.
	/// </summary>
	public void SelectUpgrades(){
		List<SlotUpgrade> copyPool = new List<SlotUpgrade>();
		copyPool.AddRange(upgradePool);

		availableUpgrades.Clear();

		for(int i=0; i<NUM_UPGRADES; i++){
			int rand = UnityEngine.Random.Range(0,copyPool.Count);
			availableUpgrades.Add(copyPool[rand]);
			copyPool.RemoveAt(rand);
		}
	}

	/// <summary>
	/// Copies each dealt upgrade into the box-bound SlotUpgrade at the same index, which also
	/// rewrites that box's texts. SelectUpgrades must run first.
	/// </summary>
	public void SyncUpgrades(){
		for(int i=0; i<NUM_UPGRADES; i++){
			slotUpgrades[i].Set(availableUpgrades[i]);
		}
	}

	/// <summary>
	/// SpinReelsCRT calls this before ROUND++, so the ten common letter upgrades are added only on
	/// the first spin of match 1. Later spins reuse the same pool.
	/// </summary>
	public void UpdateUpgrades(){
		if(MATCH==1&&ROUND==1){
			//Vowels
			upgradePool.Add(CreateTileUpgrade("A",1,COMMON));
			upgradePool.Add(CreateTileUpgrade("E",1,COMMON));
			upgradePool.Add(CreateTileUpgrade("I",1,COMMON));
			upgradePool.Add(CreateTileUpgrade("O",1,COMMON));
			upgradePool.Add(CreateTileUpgrade("U",1,COMMON));

			//Consonants
			upgradePool.Add(CreateTileUpgrade("N",1,COMMON));
			upgradePool.Add(CreateTileUpgrade("R",1,COMMON));
			upgradePool.Add(CreateTileUpgrade("S",1,COMMON));
			upgradePool.Add(CreateTileUpgrade("T",1,COMMON));
			upgradePool.Add(CreateTileUpgrade("D",1,COMMON));
		}
	}

	/// <summary>
	/// Name and description are filled only for COMMON rarity and the ten listed letters; any other
	/// combination leaves them null.
	/// </summary>
	public SlotUpgrade CreateTileUpgrade(string letter, int value, int rarity){
		SlotUpgrade up = new SlotUpgrade();
		up.letter = letter;
		up.value = value;
		up.rarity = rarity;
		if(rarity == COMMON){
			switch(letter[0]){
				case 'A':
				case 'E':
				case 'I':
				case 'O':
				case 'U':
					up.name = "Vowel";
					up.description = "Vowels are the lifeblood of the English language. You can't have "+
					"long conversations or texts without vowels. Best toss some into your reels, eh?";
					break;
				case 'T':
				case 'R':
				case 'N':
				case 'D':
					up.name = "Light Consonant";
					up.description = "This is your average lightweight consonant commonly used in many "+
					"words. Should help your reel form words more easily, but isn't exactly worth much.";
					break;
				case 'S':
					up.name = "Overmighty pluralizer";
					up.description = "You better hope this lands itself on the last reel. Too bad it's "+
					"just a pitiful common worth 1 point.";
					break;
			}
		}
		return up;
	}

	/// <summary>
	/// The tile side is the smaller of width/NUM_REELS and height/VISIBLE_TILES, so the grid fits
	/// both ways. For example, a 600x450 area with 3 reels of 3 tiles gives min(200,150)=150, reels
	/// 150x450, and minX=-150. That puts the reels at x=-150, 0 and 150, centred, with
	/// reelMinY=-450. Existing reels and tiles are reused and only missing ones are instantiated.
	/// </summary>
	public void SyncReels(){
		float reelAreaSizeY = reelAreaSize.y;
		float reelAreaSizeX = reelAreaSize.x;
		float minSize = Mathf.Min(reelAreaSizeX/NUM_REELS,reelAreaSizeY/VISIBLE_TILES);
		tileSize = new Vector2(minSize,0);
		tileSize.y = tileSize.x;
		reelSize = new Vector2(tileSize.x,tileSize.y*VISIBLE_TILES);
		float minX = tileSize.x* (NUM_REELS-1)/-2.0f;
		reelMinY = -tileSize.y*VISIBLE_TILES;
		for(int i=0; i<NUM_REELS; i++){

			SlotReel sr;
			GUIObject reel;
			GameObject obj;
			if(i<reels.Count){
				sr = reels[i];
				reel = sr.reel;
				obj = reel.gameObject;
			}
			else{
				obj = Instantiate(reelPrefab.gameObject,reelParent);
				reel = obj.GetComponent<GUIObject>();
				sr = new SlotReel(reel);
				reels.Add(sr);
			}
			Vector2 pos;

			pos = reel.rects[0].sizeDelta;
			pos.x = tileSize.x;
			reel.rects[0].sizeDelta = reelSize;
			reel.rects[0].anchoredPosition = new Vector2(minX + tileSize.x*i,0);

			sr.reelIndex = i;
			obj.SetActive(true);

			for(int j=0; j<VISIBLE_TILES; j++){
				SlotTile tile;
				SlotTile buffer;
				GUIObject tileObj;
				GUIObject bufferObj;
				GameObject gameTile;
				GameObject gameBuffer;

				if(j<sr.tiles.Count){
					tile = sr.tiles[j];
					buffer = sr.bufferTiles[j];
					tileObj = tile.tile;
					bufferObj = buffer.tile;
					gameTile = tileObj.gameObject;
					gameBuffer = bufferObj.gameObject;
				}
				else{
					gameTile = Instantiate(tilePrefab.gameObject,reel.rects[1]);
					gameBuffer = Instantiate(tilePrefab.gameObject,reel.rects[1]);
					tileObj = gameTile.GetComponent<GUIObject>();
					bufferObj = gameBuffer.GetComponent<GUIObject>();
					tile = new SlotTile(tileObj);
					buffer = new SlotTile(bufferObj);

					sr.tiles.Add(tile);
					sr.bufferTiles.Add(buffer);
				}

				tileObj.rects[0].sizeDelta = tileSize;
				bufferObj.rects[0].sizeDelta = tileSize;

				// Visible tiles sit at rows 0..VISIBLE_TILES-1, and their buffer copies are
				// stacked a full reel height above. When the strip scrolls down by reelMinY, the
				// buffer fills the window with the same letters, so the wrap in SpinReelCRT shows
				// no jump.
				tileObj.rects[0].anchoredPosition = new Vector2(0,tileSize.y*(float)j);
				bufferObj.rects[0].anchoredPosition = new Vector2(0,tileSize.y*(float)(j+VISIBLE_TILES));
				tile.index = j;
				buffer.index = j;

				tile.reel = sr;
				buffer.reel = sr;

				gameTile.SetActive(true);
				gameBuffer.SetActive(true);
			}
			// The moving strip is twice the reel height so it can hold both the visible tiles and
			// the buffer copies.
			pos = reel.rects[1].sizeDelta;
			pos.y = VISIBLE_TILES*tileSize.y*2;
			reel.rects[1].sizeDelta = pos;
		}
		reelParent.sizeDelta = new Vector2(reelSize.x*NUM_REELS,reelAreaSize.y);
	}

	/// <summary>
	/// Each buffer tile gets the same TileInfo as its visible twin, which keeps the scroll wrap
	/// seamless.
	/// </summary>
	public void SyncTiles(){
		for(int i=0; i<NUM_REELS; i++){
			SlotReel sr = reels[i];
			for(int j=0; j<VISIBLE_TILES; j++){
				sr.tiles[j].Set(tiles[i,j]);
				sr.bufferTiles[j].Set(tiles[i,j]);
			}
		}
	}

	/// <summary>
	/// Arrow checks run one after another in list order, and only after every reel has settled plus
	/// a half-second pause.
	/// </summary>
	public IEnumerator SpinReelsCRT(){
		spinButton.Active(false);
		reelsSpinning = NUM_REELS;
		for(int i=0; i<NUM_REELS; i++){
			StartCoroutine(SpinReelCRT(i));
		}
		while(reelsSpinning>0){
			yield return null;
		}

		yield return wordCrow.halfSecondWait;

		for(int i=0; i<slotArrows.Count; i++){
			yield return CheckArrowCRT(slotArrows[i]);
		}

		UpdateUpgrades();
		ROUND++;
		SelectUpgrades();
		SyncUpgrades();

		// The screen starts one full height above its resting place. Each frame it drops by
		// ymax*deltaTime*2, so it lands at y=0 in about half a second.
		float ymax = upgradeScreen.rects[0].sizeDelta.y;
		float y = ymax;
		float speed = 2.0f;
		upgradeScreen.rects[0].anchoredPosition = new Vector2(0,y);
		upgradeScreen.Active(true);
		while(y>0){
			y-=ymax*Time.deltaTime*speed;
			if(y <= 0){
				y = 0;
			}
			upgradeScreen.rects[0].anchoredPosition = new Vector2(0,y);
			yield return null;
		}

		//Wait until the player has selected an upgrade
		upgradeSelected = -1;
		upgradeSkipped = false;
		while(upgradeSelected<0&&!upgradeSkipped){
			yield return null;
		}
	}

	/// <summary>
	/// Each reel starts after reelInd*0.25s plus up to 0.5s; reel 2, for example, starts between
	/// 0.5 and 1.0 seconds in. Its top speed is 9 to 12 tiles per second, it gains a third of a
	/// tile of speed per frame, and it spins for 2 to 3 seconds.
	/// </summary>
	public IEnumerator SpinReelCRT(int reelInd){
		GUIObject reel = reels[reelInd].reel;
		Vector2 pos = reel.rects[1].anchoredPosition;
		float offsetTime = reelInd*0.25f + UnityEngine.Random.Range(0.0f,0.5f);
		float topspeed = tileSize.y*UnityEngine.Random.Range(9.0f,12.0f);
		float accel = tileSize.y/3f;
		float time = UnityEngine.Random.Range(2.0f,3.0f);

		float speed = 0;

		yield return new WaitForSeconds(offsetTime);
		while(time>0){
			time-=Time.deltaTime;
			if(speed < topspeed){
				speed+=accel;
				if(speed >= topspeed){
					speed = topspeed;
				}
			}
			pos.y-=speed*Time.deltaTime;
			// The strip wraps once it has moved a full reel height down; subtracting the negative
			// reelMinY adds that height back. With 150-pixel tiles, -460 becomes -10.
			if(pos.y <= reelMinY){
				pos.y -= reelMinY;
			}
			reel.rects[1].anchoredPosition = pos;
			yield return null;
		}
		// The reel then creeps at one tile per second down to the next tile boundary below. With
		// 150-pixel tiles, -220 floors to -300, and a target at or below reelMinY is wrapped back,
		// so -450 lands on 0.
		speed = tileSize.y;
		float targetPos = tileSize.y*Mathf.Floor(pos.y/tileSize.y);
		while(pos.y>targetPos){
			pos.y-=speed*Time.deltaTime;
			if(pos.y <= targetPos){
				if(targetPos <= reelMinY){
					targetPos -= reelMinY;
				}
				pos.y = targetPos;
			}
			reel.rects[1].anchoredPosition = pos;
			yield return null;
		}

		reelsSpinning--;
	}

	public IEnumerator CheckArrowCRT(SlotArrow arrow){
		yield return null;
	}

	/// <summary>
	/// Matches scene objects by GameObject name. On "SlotMachine", rects 1 to 5 are the reel area,
	/// reel parent, highlight parent and the two arrow parents.
	/// </summary>
	public override void AssignObjects(){
		for(int i=0; i<objects.Count; i++){
			GUIObject go = objects[i];
			switch(go.name){
				case "SlotMachine":
				slotMachine = go;
				reelArea = go.rects[1];
				reelParent = go.rects[2];
				highlightParent = go.rects[3];
				leftArrowParent = go.rects[4];
				rightArrowParent = go.rects[5];
				break;
				case "Reel":
				reelPrefab = go;
				break;
				case "SlotGrid":
				tilePrefab = go;
				break;
				case "Tilebag":
				tilebagIcon = go;
				break;
				case "SpinButton":
				spinButton = go;
				// Each click starts a new SpinReelsCRT, which hides this button at its first step.
				spinButton.buttons[0].onClick.AddListener(()=>{
					StartCoroutine(SpinReelsCRT());
				});
				break;
				case "Rack":
				playerRack = go;
				break;
				case "Health":
				healthIcon = go;
				break;
				case "UpgradeScreen":
				upgradeScreen = go;
				upgradeScreen.buttons[0].onClick.AddListener(()=>{
					upgradeSkipped = true;
				});
				break;
				// The single scene box is cloned NUM_UPGRADES-1 times under the same parent, and
				// each clone is shifted right by the box width times its index.
				case "UpgradeBox":
				upgradeBoxes = new GUIObject[NUM_UPGRADES];
				slotUpgrades = new SlotUpgrade[NUM_UPGRADES];
				upgradeBoxes[0] = go;
				for(int j=1; j<NUM_UPGRADES; j++){
					GameObject newButton = Instantiate(upgradeBoxes[0].gameObject,upgradeBoxes[0].rects[0].parent);
					upgradeBoxes[j] = newButton.GetComponent<GUIObject>();
					upgradeBoxes[j].rects[0].anchoredPosition = new Vector2(upgradeBoxes[0].rects[0].sizeDelta.x*j,0);
				}
				for(int j=0; j<NUM_UPGRADES; j++){
					// The copy gives each listener its own index; capturing j directly would make
					// every box report the loop's final value.
					int ind = j;
					upgradeBoxes[j].buttons[0].onClick.AddListener(()=>{
						UpgradeBoxClicked(ind);
					});
					slotUpgrades[j] = new SlotUpgrade(upgradeBoxes[j]);
				}
				break;
				case "WordRow":
				wordRowPrefab = go;
				break;
			}
		}
	}

	/// <summary>
	/// Any index, including 0, ends the wait loop in SpinReelsCRT.
	/// </summary>
	public void UpgradeBoxClicked(int ind){
		upgradeSelected = ind;
	}
}

public class SlotArrow{
	public int row;
	public int direction;

	public SlotArrow(){}

	public SlotArrow(int r, int d){
		row = r;
		direction = d;
	}
}

/// <summary>
/// Used two ways: as plain data for pool entries, and, when built with a box, as that box's
/// display, which Set fills in.
/// </summary>
public class SlotUpgrade{
	public string name;
	public string description;
	public int rarity;

	public string letter;
	public int value;

	public string code;

	public GUIObject upgradeBox;

	public SlotUpgrade(){}

	public SlotUpgrade(GUIObject box){
		upgradeBox = box;
	}

	/// <summary>
	/// Writes name, rarity label, description, letter and value to texts 0 through 4 of the box.
	/// Rarity indexes both rarity arrays, so it must be 0 to 6.
	/// </summary>
	public void Set(SlotUpgrade up){
		name = up.name;
		description = up.description;
		letter = up.letter;
		value = up.value;
		rarity = up.rarity;
		upgradeBox.texts[0].SetText(name);
		upgradeBox.texts[1].SetText(LostSlotLots.RARITY_STRINGS[rarity]);
		upgradeBox.texts[1].color = LostSlotLots.RARITY_COLORS[rarity];
		upgradeBox.texts[2].SetText(description);
		upgradeBox.texts[3].SetText(letter);
		upgradeBox.texts[4].SetText(value.ToString());
	}
}

/// <summary>
/// tiles and bufferTiles are parallel lists indexed by row; SyncReels adds to both together.
/// </summary>
public class SlotReel{
	public int reelIndex;
	public GUIObject reel;
	public List<SlotTile> tiles;
	public List<SlotTile> bufferTiles;

	public SlotReel(GUIObject obj){
		reel = obj;
		tiles = new List<SlotTile>();
		bufferTiles = new List<SlotTile>();
	}
}

public class SlotTile{
	public GUIObject tile;
	public TextMeshProUGUI letterText;
	public TextMeshProUGUI numberText;

	public string letters;
	public int value;
	public int location;

	public SlotReel reel;
	public int index;

	public SlotTile(GUIObject t){
		tile = t;
		letterText = tile.texts[0];
		numberText = tile.texts[1];
	}

	public SlotTile(GUIObject t, string l, int v){
		tile = t;
		letterText = tile.texts[0];
		numberText = tile.texts[1];
		Set(l,v);
	}

	public void Set(string l, int v){
		letters = l;
		value = v;
		letterText.SetText(letters);
		numberText.SetText(value.ToString());
	}

	/// <summary>
	/// A null info hides the tile and leaves the previous letters and value in place.
	/// </summary>
	public void Set(TileInfo info){
		if(info!=null){
			tile.Active(true);
			Set(info.letters,info.value);
		}
		else{
			tile.Active(false);
		}
	}
}
