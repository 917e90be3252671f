/*
 * Represents one cell of the generated map grid, with its road shape, its encounter, whether it is
 * hidden, and its Row/Column index into MapManager.instance.MapPieces. Setting PieceType rebuilds
 * HasConnectionNode, which lists the open sides. Setting EncounterType updates MapManager's enemy
 * and loot totals and asks CombatManager for enemies. Setting IsHidden toggles the overlay and
 * loot image and counts reveals. The setters change visuals only after CreatePieceUI has made the
 * MapPieceUI view and linked it back through its owner field.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapPiece
{
	public MapPieceUI MapPieceGraphicUI;
	/// <summary>
	/// Backing field for PieceType. The parameterless constructor never assigns it, so it stays at
	/// enum value 0 (VERTICAL_CLOSED_UP) with an empty HasConnectionNode until PieceType is set.
	/// </summary>
	MapPiece.MAP_PIECE_TYPE pieceType;
	MapPiece.ENCOUNTER_TYPE encounterType;
	/// <summary>
	/// Starts false, but InitPiece sets it to true through IsHidden, so every new piece begins
	/// hidden.
	/// </summary>
	bool isHidden;
	public int Row;
	public int Column;
	public Loot Loot;
	bool isBehindLockedDoors;
	public Loot.DOOR_COLOR DoorColor;
	/// <summary>
	/// EnemyTypes, Enemy_rows and Enemy_columns are handed together to
	/// CombatManager.GenerateEnemiesForEncounter when the encounter becomes ENEMY.
	/// </summary>
	public List<Enemy.ENEMY_TYPE> EnemyTypes = new System.Collections.Generic.List<Enemy.ENEMY_TYPE>();
	public List<int> Enemy_rows = new List<int>();
	public List<int> Enemy_columns = new List<int>();
	/// <summary>
	/// Holds four flags in a fixed order: index 0 top, 1 left, 2 right, 3 bottom.
	/// SetupNodeConnections refills it on every PieceType assignment.
	/// </summary>
	public List<bool> HasConnectionNode = new List<bool>();
	/// <summary>
	/// InitPiece fills this with the 15 shapes other than BLOCKED. ChooseRandomPieceType draws from
	/// it and falls back to BLOCKED only when it is empty.
	/// </summary>
	public List<MapPiece.MAP_PIECE_TYPE> EligibleMapPieceTypes = new List<MapPiece.MAP_PIECE_TYPE>();

	/// <summary>
	/// The open sides of each shape come from SetupNodeConnections, not from these names; for
	/// example, DOWN_LEFT_TURN opens top and left.
	/// </summary>
	public enum MAP_PIECE_TYPE
	{
		VERTICAL_CLOSED_UP,
		VERTICAL_CLOSED_DOWN,
		VERTICAL,
		HORIZONTAL_CLOSED_LEFT,
		HORIZONTAL_CLOSED_RIGHT,
		HORIZONTAL,
		CROSSROAD,
		UP_RIGHT_TURN,
		UP_LEFT_TURN,
		DOWN_RIGHT_TURN,
		DOWN_LEFT_TURN,
		BLOCKED,
		T_ROAD_UP,
		T_ROAD_DOWN,
		T_ROAD_LEFT,
		T_ROAD_RIGHT
	}

	public enum ENCOUNTER_TYPE
	{
		NONE,
		ENEMY,
		LOOT,
		EXIT,
		DOOR
	}

	public MapPiece()
	{
		InitPiece ();
	}

	/// <summary>
	/// InitPiece runs first so the eligible list and the hidden flag exist before the PieceType
	/// setter builds the connection flags.
	/// </summary>
	public MapPiece(MapPiece.MAP_PIECE_TYPE _pieceType)
	{
		InitPiece ();
		PieceType = _pieceType;
	}

	public MapPiece.MAP_PIECE_TYPE PieceType
	{
		get
		{
			return pieceType;
		}
		set
		{
			pieceType = value;

			SetupNodeConnections();
		}
	}

	/// <summary>
	/// Keeps the largest underlying enum value found in EnemyTypes and returns that type's image
	/// from PrefabManager. For values 1, 3 and 2 it looks up type 3. An empty list, or one with
	/// only negative values, leaves highestVal at 0, so type 0 is looked up.
	/// </summary>
	public Sprite GetStrongestEnemyTypePresent()
	{
		int highestVal = 0;
		foreach(Enemy.ENEMY_TYPE eType in EnemyTypes)
		{
			if ((int)eType > highestVal)
			{
				highestVal = (int)eType;
			}
		}

		EnemyScriptable scriptable = PrefabManager.instance.GetEnemyDataByType((Enemy.ENEMY_TYPE)highestVal);
		return scriptable.Enemy_Image;
	}

	public MapPiece.ENCOUNTER_TYPE EncounterType
	{
		get
		{
			return encounterType;
		}
		set
		{
			// A piece that already has this encounter is not counted or given enemies again.
			bool isNewType = encounterType != value;
			// Only leaving ENEMY or LOOT for another of the listed types lowers a total. Moving to
			// NONE changes neither total. For example, LOOT to ENEMY lowers TotalLoot by one, then
			// the block below raises TotalEnemies by one.
			if(encounterType==ENCOUNTER_TYPE.ENEMY && (value==ENCOUNTER_TYPE.LOOT || value==ENCOUNTER_TYPE.EXIT || value==ENCOUNTER_TYPE.DOOR))
			{
				//We removed an enemy, so we have to decrement
				MapManager.instance.TotalEnemies--;
			}
			if(encounterType==ENCOUNTER_TYPE.LOOT && (value==ENCOUNTER_TYPE.ENEMY || value==ENCOUNTER_TYPE.EXIT || value==ENCOUNTER_TYPE.DOOR))
			{
				//We removed an loot, so we have to decrement
				MapManager.instance.TotalLoot--;
			}

			// The field is assigned before the checks below because they read the EncounterType
			// property, which must already return the new value; MapPieceUI.Setup reads it too.
			encounterType = value;

			// Each change to ENEMY passes this piece's enemy lists to CombatManager and adds
			// one to the count.
			if(isNewType && EncounterType==ENCOUNTER_TYPE.ENEMY)
			{
				CombatManager.instance.GenerateEnemiesForEncounter (EnemyTypes, Enemy_rows, Enemy_columns);
				MapManager.instance.TotalEnemies++;
			}
			// As with ENEMY, re-assigning LOOT to a piece that already has loot does not count it
			// twice.
			if(isNewType && EncounterType==ENCOUNTER_TYPE.LOOT)
			{
				MapManager.instance.TotalLoot++;
			}

			// Before CreatePieceUI runs there is no view, so the change stays in the data only.
			if(MapPieceGraphicUI != null)
			{
				MapPieceGraphicUI.Setup();
			}
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			// The old value is captured before it is overwritten, so the reveal check below can
			// tell a hidden-to-shown change from a repeated false.
			bool wasHidden = isHidden;
			isHidden = value;
			if(MapPieceGraphicUI != null)
			{

				MapPieceGraphicUI.Hidden_Image.gameObject.SetActive(IsHidden);

				// This counts a reveal while a UI exists, not a piece that was already shown.
				if(IsHidden==false && wasHidden)
				{
					MapManager.instance.ExploredMapPieces++;
				}

				//We have to check this here, because loot and map piece might not be set up when showing loot image
				if(Loot!=null)
				{
					if(Loot.LootUI!=null)
					{
						if(Loot.LootUI.LootImage!=null)
						{
							// The loot image is shown exactly when the piece is, which replaces
							// the visibility that MapPieceUI.Setup chose for it.
							Loot.LootUI.LootImage.gameObject.SetActive(!IsHidden);

						}

					}

				}
			}
		}
	}

	public bool IsBehindLockedDoors
	{
		get
		{
			return isBehindLockedDoors;
		}
		set
		{
			isBehindLockedDoors = value;
		}
	}

	/// <summary>
	/// Both constructors call this. The IsHidden assignment here touches no visuals and counts no
	/// reveal, because no UI exists yet.
	/// </summary>
	void InitPiece()
	{
		IsBehindLockedDoors = false;
		IsHidden = true;

		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.CROSSROAD);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.DOWN_LEFT_TURN);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.DOWN_RIGHT_TURN);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.HORIZONTAL);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.HORIZONTAL_CLOSED_LEFT);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.HORIZONTAL_CLOSED_RIGHT);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.UP_LEFT_TURN);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.UP_RIGHT_TURN);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.VERTICAL);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.VERTICAL_CLOSED_DOWN);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.VERTICAL_CLOSED_UP);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.T_ROAD_DOWN);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.T_ROAD_UP);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.T_ROAD_RIGHT);
		EligibleMapPieceTypes.Add (MAP_PIECE_TYPE.T_ROAD_LEFT);
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
	/// Count-1. Each pick goes through the PieceType setter and so rebuilds the connection flags.
	/// </summary>
	public void ChooseRandomPieceType()
	{
		if(EligibleMapPieceTypes.Count>0)
		{
			PieceType = EligibleMapPieceTypes[Random.Range(0, EligibleMapPieceTypes.Count)];
		}
		else
		{
			PieceType = MAP_PIECE_TYPE.BLOCKED;
		}

		//Avoid dead ends
		if(Random.Range(0f, 1f) > 0.2f)
		{
			if(EligibleMapPieceTypes.Count>1)
			{
				//we got ourselves a deadend!
				if(this.PieceType == MAP_PIECE_TYPE.HORIZONTAL_CLOSED_LEFT || this.PieceType == MAP_PIECE_TYPE.HORIZONTAL_CLOSED_RIGHT || this.PieceType == MAP_PIECE_TYPE.VERTICAL_CLOSED_DOWN || this.PieceType == MAP_PIECE_TYPE.VERTICAL_CLOSED_UP)
				{
					ChooseRandomPieceType();
				}
			}
		}
	}

	/// <summary>
	/// Clearing first and having a case for each of the 16 shapes means the list always ends with
	/// exactly four entries. For example, T_ROAD_LEFT gives top true, left true, right false,
	/// bottom true.
	/// </summary>
	void SetupNodeConnections()
	{
		HasConnectionNode.Clear();
		switch(PieceType)
		{
			case MAP_PIECE_TYPE.BLOCKED:
				//top
				HasConnectionNode.Add(false);
				//left
				HasConnectionNode.Add(false);
				//right
				HasConnectionNode.Add(false);
				//bottom
				HasConnectionNode.Add(false);
				break;
			case MAP_PIECE_TYPE.CROSSROAD:
				//top
				HasConnectionNode.Add(true);
				//left
				HasConnectionNode.Add(true);
				//right
				HasConnectionNode.Add(true);
				//bottom
				HasConnectionNode.Add(true);
				break;
			case MAP_PIECE_TYPE.DOWN_LEFT_TURN:
				//top
				HasConnectionNode.Add(true);
				//left
				HasConnectionNode.Add(true);
				//right
				HasConnectionNode.Add(false);
				//bottom
				HasConnectionNode.Add(false);
				break;
			case MAP_PIECE_TYPE.DOWN_RIGHT_TURN:
				//top
				HasConnectionNode.Add(true);
				//left
				HasConnectionNode.Add(false);
				//right
				HasConnectionNode.Add(true);
				//bottom
				HasConnectionNode.Add(false);
				break;
			case MAP_PIECE_TYPE.UP_LEFT_TURN:
				//top
				HasConnectionNode.Add(false);
				//left
				HasConnectionNode.Add(true);
				//right
				HasConnectionNode.Add(false);
				//bottom
				HasConnectionNode.Add(true);
				break;
			case MAP_PIECE_TYPE.UP_RIGHT_TURN:
				//top
				HasConnectionNode.Add(false);
				//left
				HasConnectionNode.Add(false);
				//right
				HasConnectionNode.Add(true);
				//bottom
				HasConnectionNode.Add(true);
				break;
			case MAP_PIECE_TYPE.HORIZONTAL:
				//top
				HasConnectionNode.Add(false);
				//left
				HasConnectionNode.Add(true);
				//right
				HasConnectionNode.Add(true);
				//bottom
				HasConnectionNode.Add(false);
				break;
			case MAP_PIECE_TYPE.HORIZONTAL_CLOSED_LEFT:
				//top
				HasConnectionNode.Add(false);
				//left
				HasConnectionNode.Add(false);
				//right
				HasConnectionNode.Add(true);
				//bottom
				HasConnectionNode.Add(false);
				break;
			case MAP_PIECE_TYPE.HORIZONTAL_CLOSED_RIGHT:
				//top
				HasConnectionNode.Add(false);
				//left
				HasConnectionNode.Add(true);
				//right
				HasConnectionNode.Add(false);
				//bottom
				HasConnectionNode.Add(false);
				break;
			case MAP_PIECE_TYPE.VERTICAL:
				//top
				HasConnectionNode.Add(true);
				//left
				HasConnectionNode.Add(false);
				//right
				HasConnectionNode.Add(false);
				//bottom
				HasConnectionNode.Add(true);
				break;
			case MAP_PIECE_TYPE.VERTICAL_CLOSED_DOWN:
				//top
				HasConnectionNode.Add(true);
				//left
				HasConnectionNode.Add(false);
				//right
				HasConnectionNode.Add(false);
				//bottom
				HasConnectionNode.Add(false);
				break;
			case MAP_PIECE_TYPE.VERTICAL_CLOSED_UP:
				//top
				HasConnectionNode.Add(false);
				//left
				HasConnectionNode.Add(false);
				//right
				HasConnectionNode.Add(false);
				//bottom
				HasConnectionNode.Add(true);
				break;
			case MAP_PIECE_TYPE.T_ROAD_UP:
				//top
				HasConnectionNode.Add(true);
				//left
				HasConnectionNode.Add(true);
				//right
				HasConnectionNode.Add(true);
				//bottom
				HasConnectionNode.Add(false);
				break;
			case MAP_PIECE_TYPE.T_ROAD_DOWN:
				//top
				HasConnectionNode.Add(false);
				//left
				HasConnectionNode.Add(true);
				//right
				HasConnectionNode.Add(true);
				//bottom
				HasConnectionNode.Add(true);
				break;
			case MAP_PIECE_TYPE.T_ROAD_LEFT:
				//top
				HasConnectionNode.Add(true);
				//left
				HasConnectionNode.Add(true);
				//right
				HasConnectionNode.Add(false);
				//bottom
				HasConnectionNode.Add(true);
				break;
			case MAP_PIECE_TYPE.T_ROAD_RIGHT:
				//top
				HasConnectionNode.Add(true);
				//left
				HasConnectionNode.Add(false);
				//right
				HasConnectionNode.Add(true);
				//bottom
				HasConnectionNode.Add(true);
				break;
		}
	}

	/// <summary>
	/// The new view is parented under TopologyParent_GO with zero local position and unit scale.
	/// owner is set before Setup because Setup reads everything from it.
	/// </summary>
	public void CreatePieceUI()
	{
		GameObject pieceGO = GameObject.Instantiate(PrefabManager.instance.MapPieceUI_Prefab);
		pieceGO.transform.SetParent(MapManager.instance.TopologyParent_GO.transform);
		pieceGO.transform.localPosition = new Vector3(0f, 0f, 0f);
		pieceGO.transform.localScale = new Vector3(1f, 1f, 1f);
		MapPieceGraphicUI = pieceGO.GetComponent<MapPieceUI>();
		MapPieceGraphicUI.owner = this;
		MapPieceGraphicUI.Setup();
	}

	/// <summary>
	/// Positions 1-3 are the row above (Row-1), from Column-1 to Column+1; 4 and 5 are left and
	/// right in the same row; 6-8 are the row below. For Row 0, position 2 indexes row -1, and the
	/// resulting exception is caught, so the method returns null. Any exception in the lookup, and
	/// any position outside 1-8, also gives null.
	/// </summary>
	public MapPiece GetNeabor(int position)
	{
		try
		{
			switch(position)
			{
				case 1:
					return MapManager.instance.MapPieces[Row-1, Column-1];
				case 2:
					return MapManager.instance.MapPieces[Row-1, Column];
				case 3:
					return MapManager.instance.MapPieces[Row-1, Column+1];
				case 4:
					return MapManager.instance.MapPieces[Row, Column-1];
				case 5:
					return MapManager.instance.MapPieces[Row, Column+1];
				case 6:
					return MapManager.instance.MapPieces[Row+1, Column-1];
				case 7:
					return MapManager.instance.MapPieces[Row+1, Column];
				case 8:
					return MapManager.instance.MapPieces[Row+1, Column+1];
			}
		}
		catch(System.Exception)
		{
			//we probably overflowed with this thing
			return null;
		}

		return null;
	}
}
