/*
 * Shows one MapPiece, reached through owner. Setup tints the tile with the current area's colour,
 * picks the sprite, rotation and collider group for the shape, and then prepares the encounter
 * marker: enemy portrait, exit, coloured door, or loot image gated by a perk roll. Button_Clicked
 * sends a tap, by encounter type, to combat, loot collection, sector clearing or a door key check.
 * MapPiece calls Setup when the view is created and on each encounter change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapPieceUI : MonoBehaviour
{
	public Image Hidden_Image;
	public Button Encounter_Button;
	public Text Position_Text;
	public Image MapPiece_Image;
	public Image Encounter_Image;
	/// <summary>
	/// Indexed by the current area's AreaID in Setup, so it needs an entry for every area ID that
	/// can occur.
	/// </summary>
	public List<Color32> LevelColors= new List<Color32>();
	/// <summary>
	/// Setup switches on one collider group per shape (narrow, turn, dead end, crossroad or T);
	/// BLOCKED gets none.
	/// </summary>
	public GameObject Colliders_Narrow;
	public GameObject Colliders_Turn;
	public GameObject Colliders_Deadend;
	public GameObject Colliders_Crossroad;
	public GameObject Colliders_TRoad;
	public MapPiece owner;

	void Start()
	{

	}

	void Update()
	{

	}

	public void Setup()
	{
		MapPiece_Image.color = LevelColors [MenuManager.instance.GetCurrentAreaInfo().AreaID];
		// Each sprite's unrotated orientation serves one shape, and the others rotate it about Z.
		// For example, the narrow sprite is HORIZONTAL as it is and VERTICAL at 90 degrees.
		switch(owner.PieceType)
		{
			case MapPiece.MAP_PIECE_TYPE.VERTICAL:
				Colliders_Narrow.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Narrow_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			break;
			case MapPiece.MAP_PIECE_TYPE.HORIZONTAL:
				Colliders_Narrow.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Narrow_Sprite;
			break;
			case MapPiece.MAP_PIECE_TYPE.VERTICAL_CLOSED_DOWN:
				Colliders_Deadend.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_DeadEnd_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
			break;
			case MapPiece.MAP_PIECE_TYPE.VERTICAL_CLOSED_UP:
				Colliders_Deadend.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_DeadEnd_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			break;
			case MapPiece.MAP_PIECE_TYPE.HORIZONTAL_CLOSED_RIGHT:
				Colliders_Deadend.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_DeadEnd_Sprite;
			break;
			case MapPiece.MAP_PIECE_TYPE.HORIZONTAL_CLOSED_LEFT:
				Colliders_Deadend.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_DeadEnd_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
			break;
			case MapPiece.MAP_PIECE_TYPE.CROSSROAD:
				Colliders_Crossroad.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Crossroad_Sprite;
			break;
			case MapPiece.MAP_PIECE_TYPE.DOWN_RIGHT_TURN:
				Colliders_Turn.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Turn_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
			break;
			case MapPiece.MAP_PIECE_TYPE.DOWN_LEFT_TURN:
				Colliders_Turn.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Turn_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
			break;
			case MapPiece.MAP_PIECE_TYPE.UP_RIGHT_TURN:
				Colliders_Turn.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Turn_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			break;
			case MapPiece.MAP_PIECE_TYPE.UP_LEFT_TURN:
				Colliders_Turn.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Turn_Sprite;
			break;
			case MapPiece.MAP_PIECE_TYPE.T_ROAD_UP:
				Colliders_TRoad.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Troad_Sprite;
			break;
			case MapPiece.MAP_PIECE_TYPE.T_ROAD_DOWN:
				Colliders_TRoad.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Troad_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
			break;
			case MapPiece.MAP_PIECE_TYPE.T_ROAD_LEFT:
				Colliders_TRoad.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Troad_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			break;
			case MapPiece.MAP_PIECE_TYPE.T_ROAD_RIGHT:
				Colliders_TRoad.SetActive(true);
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Troad_Sprite;
				this.MapPiece_Image.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
			break;
			case MapPiece.MAP_PIECE_TYPE.BLOCKED:
				this.MapPiece_Image.sprite = MapManager.instance.MapPiece_Blocked_Sprite;

			break;
		}

		// Only ENEMY, EXIT and DOOR use this image; loot is drawn by its own LootUI instead.
		Encounter_Image.gameObject.SetActive(owner.EncounterType != MapPiece.ENCOUNTER_TYPE.NONE && owner.EncounterType != MapPiece.ENCOUNTER_TYPE.LOOT);
		Hidden_Image.gameObject.SetActive(owner.IsHidden);
		switch(owner.EncounterType)
		{
			case MapPiece.ENCOUNTER_TYPE.ENEMY:
				Encounter_Image.sprite = owner.GetStrongestEnemyTypePresent();
			break;
			case MapPiece.ENCOUNTER_TYPE.LOOT:
				// The loot's back-reference is set on every Setup, but its UI is created only
				// once, as a child of this object.
				owner.Loot.MapPieceOwner = owner;
				if(owner.Loot.LootUI == null)
				{
					owner.Loot.CreateUI(this.gameObject.transform);
				}

				// With the perk, each Setup rolls SeeThroughChance to decide whether the loot
				// shows through the hidden overlay; without it the loot image stays off until
				// IsHidden reveals the piece.
				if(PlayerManager.instance.Player.HasPerk(typeof(Perk_SeeThroughWalls)))
				{
					Perk_SeeThroughWalls perk = (Perk_SeeThroughWalls) PlayerManager.instance.Player.GetPerk(typeof(Perk_SeeThroughWalls));
					if(PrefabManager.instance.RollDice(perk.SeeThroughChance) == true)
					{
						owner.Loot.LootUI.LootImage.gameObject.SetActive(true);
					}
					else
					{
						owner.Loot.LootUI.LootImage.gameObject.SetActive(false);
					}
				}
				else
				{
					owner.Loot.LootUI.LootImage.gameObject.SetActive(false);
				}

				break;
			case MapPiece.ENCOUNTER_TYPE.EXIT:
				Encounter_Image.sprite = MapManager.instance.EncounterType_Exit_Sprite;
				Encounter_Image.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
				break;
			case MapPiece.ENCOUNTER_TYPE.DOOR:
				Encounter_Image.sprite = PrefabManager.instance.Door_Sprite;
				Encounter_Image.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
				// Doors on HORIZONTAL and three of the turns are turned 90 degrees or moved 80
				// units so they sit on the open passage. DOWN_LEFT_TURN is only moved up, and the
				// remaining shapes keep the default placement.
				if(owner.PieceType == MapPiece.MAP_PIECE_TYPE.HORIZONTAL)
				{
					Encounter_Image.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
				}
				else if(owner.PieceType == MapPiece.MAP_PIECE_TYPE.UP_LEFT_TURN)
				{
					Encounter_Image.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
					Encounter_Image.transform.localPosition = new Vector3(Encounter_Image.transform.localPosition.x-80, Encounter_Image.transform.localPosition.y);
				}
				else if(owner.PieceType == MapPiece.MAP_PIECE_TYPE.UP_RIGHT_TURN)
				{
					Encounter_Image.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
					Encounter_Image.transform.localPosition = new Vector3(Encounter_Image.transform.localPosition.x+80, Encounter_Image.transform.localPosition.y);
				}
				else if(owner.PieceType == MapPiece.MAP_PIECE_TYPE.DOWN_LEFT_TURN)
				{
					Encounter_Image.transform.localPosition = new Vector3(Encounter_Image.transform.localPosition.x, Encounter_Image.transform.localPosition.y+80);
				}
				else if(owner.PieceType == MapPiece.MAP_PIECE_TYPE.DOWN_RIGHT_TURN)
				{
					Encounter_Image.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
					Encounter_Image.transform.localPosition = new Vector3(Encounter_Image.transform.localPosition.x+80, Encounter_Image.transform.localPosition.y);
				}

				Debug.Log("owner.DoorColor je : " + owner.DoorColor.ToString());
				// A door colour other than red, blue or green leaves the image's current colour
				// unchanged.
				if(owner.DoorColor == Loot.DOOR_COLOR.RED)
				{
					this.Encounter_Image.color = Color.red;
				}
				else if(owner.DoorColor == Loot.DOOR_COLOR.BLUE)
				{
					this.Encounter_Image.color = Color.blue;
				}
				else if(owner.DoorColor == Loot.DOOR_COLOR.GREEN)
				{
					this.Encounter_Image.color = Color.green;
				}
				break;
		}
	}

	/// <summary>
	/// Taps on pieces with encounter NONE do nothing.
	/// </summary>
	public void Button_Clicked()
	{
		Debug.Log("Clicked : " + owner.EncounterType);
		if(owner.EncounterType == MapPiece.ENCOUNTER_TYPE.ENEMY)
		{
			// Particles are cleared and TappedMapPiece is recorded before combat starts, so code
			// after the fight can refer to the tapped piece.
			PrefabManager.instance.DestroyAllChildren(MapManager.instance.Particles_Root.transform);
			MapManager.instance.TappedMapPiece = this.owner;
			CombatManager.instance.StartCombat(this.owner);
		}
		else if(owner.EncounterType == MapPiece.ENCOUNTER_TYPE.LOOT)
		{
			MapManager.instance.TappedMapPiece = this.owner;
			// The loot is handed out before PieceExplored runs for the tapped piece.
			owner.Loot.GiveLoot();
			MapManager.instance.PieceExplored();
		}
		else if(owner.EncounterType == MapPiece.ENCOUNTER_TYPE.EXIT)
		{
			PrefabManager.instance.DestroyAllChildren(MapManager.instance.Particles_Root.transform);
			// An exit clears the sector directly and does not set TappedMapPiece.
			CombatManager.instance.SectorCleared();
		}
		else if(owner.EncounterType == MapPiece.ENCOUNTER_TYPE.DOOR)
		{
			// A door opens only when the player holds a key of the same colour. It then goes
			// through PieceExplored like collected loot, while the encounter type itself is not
			// changed here.
			if(PlayerManager.instance.Player.HasKey(owner.DoorColor))
			{
				MapManager.instance.TappedMapPiece = this.owner;
				MapManager.instance.PieceExplored();
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.MENU_SCREEN_CHANGED_FINISHED);
			}
			else
			{
				MenuManager.instance.MessageWindow.ShowMessage("Locked! Find key first!");
			}
		}
	}
}
