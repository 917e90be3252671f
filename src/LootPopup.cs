/*
 * Shows one Loot as an icon and a popup. Setup runs from Loot.CreateUI and picks sprites and tint
 * from the owner's kind. SpawnPickup runs when the loot is given: it writes the amount or
 * description, removes the icon, moves the popup under MenuManager's DoomRoot and starts a
 * repeating fade. FadeOut lowers alpha until it reaches zero and then destroys this GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootPopup : MonoBehaviour
{
	/// <summary>
	/// Set by Loot.CreateUI before Setup is called; every method here reads it.
	/// </summary>
	public Loot Owner;

	public GameObject Popup_GO;
	public Image PopupImage;
	public Image LootImage;

	public Text Amount_Text;
	public Animation PopupAnimation;
	public Animation Bubble_Anim;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Setup()
	{
		switch (Owner.PickupType)
		{
			case Loot.PICKUP_TYPE.GIBS:
				LootImage.sprite = PrefabManager.instance.Gibs_Sprite;
				// Gibs change only the icon and turn off the bubble animation; PopupImage keeps
				// the prefab's sprite.
				Bubble_Anim.enabled = false;
				break;
			case Loot.PICKUP_TYPE.CREDITS:
				PopupImage.sprite = PrefabManager.instance.Credits_Sprite;
				LootImage.sprite = PopupImage.sprite;
				break;
			case Loot.PICKUP_TYPE.BLOOD:
				PopupImage.sprite = PrefabManager.instance.Blood_Sprite;
				LootImage.sprite = PopupImage.sprite;
				break;
			case Loot.PICKUP_TYPE.WEAPON_PART:
				PopupImage.sprite = PrefabManager.instance.WeaponPart_Loot_Sprite;
				LootImage.sprite = PopupImage.sprite;
				break;
			case Loot.PICKUP_TYPE.AMMO:
				PopupImage.sprite = PrefabManager.instance.GetAmmoSprite(Owner.AmmoType);
				LootImage.sprite = PopupImage.sprite;
				break;
			case Loot.PICKUP_TYPE.HEALTH:
				PopupImage.sprite = PrefabManager.instance.GetMedikitSprite(Owner.MedikitType);
				LootImage.sprite = PopupImage.sprite;
				break;
			case Loot.PICKUP_TYPE.PERK:
				PopupImage.sprite = PrefabManager.instance.Perk_Sprite;
				LootImage.sprite = PopupImage.sprite;
				break;
			case Loot.PICKUP_TYPE.WEAPON:
				PopupImage.sprite = PrefabManager.instance.Weapon_Pistol_Sprite;
				LootImage.sprite = PopupImage.sprite;
				break;
			case Loot.PICKUP_TYPE.CHEST:
				// Any ChestType outside these three leaves the prefab's popup sprite, which is
				// then copied to the icon.
				switch (Owner.ChestType)
				{
					case Doom_Namespace.REWARD_CHEST.CHEST_WOODEN:
						PopupImage.sprite = PrefabManager.instance.Chest_Wooden_Sprite;
						break;
					case Doom_Namespace.REWARD_CHEST.CHEST_IRON:
						PopupImage.sprite = PrefabManager.instance.Chest_Iron_Sprite;
						break;
					case Doom_Namespace.REWARD_CHEST.CHEST_SILVER:
						PopupImage.sprite = PrefabManager.instance.Chest_Silver_Sprite;
						break;
				}
				LootImage.sprite = PopupImage.sprite;
				break;
			case Loot.PICKUP_TYPE.DOOR_KEY:
				PopupImage.sprite = PrefabManager.instance.Door_Key_Sprite;
				LootImage.sprite = PopupImage.sprite;
				// NONE, or any other colour, keeps the images' existing colour.
				if(Owner.DoorColor == Loot.DOOR_COLOR.RED)
				{
					LootImage.color = Color.red;
					PopupImage.color = Color.red;
				}
				else if(Owner.DoorColor == Loot.DOOR_COLOR.BLUE)
				{
					LootImage.color = Color.blue;
					PopupImage.color = Color.blue;
				}
				else if(Owner.DoorColor == Loot.DOOR_COLOR.GREEN)
				{
					LootImage.color = Color.green;
					PopupImage.color = Color.green;
				}
				break;
			default:
				break;
		}
	}

	public void SpawnPickup()
	{
		// A positive amount is shown as a number; otherwise the text comes from Description, so a
		// key shows "Key".
		if(Owner.Amount > 0)
		{
			Amount_Text.text = Owner.Amount.ToString();
		}
		else
		{
			Amount_Text.text = Owner.Description;
		}
		
		// Destroys only the Image component, not its GameObject, so the icon disappears while the
		// popup stays.
		Destroy(LootImage);

		// Moves the parent of Popup_GO under DoomRoot, out of the hierarchy it was created in.
		Popup_GO.gameObject.transform.parent.transform.SetParent(MenuManager.instance.DoomRoot.transform);
		Popup_GO.SetActive(true);

		// Starts FadeOut at once and repeats it every 0.1 s until the object is destroyed.
		InvokeRepeating("FadeOut",0f,0.1f);
	}

	public void FadeOut()
	{
		// Starting from full alpha, 0.05 per call takes about 20 calls, roughly 2 s. Only the
		// popup image's alpha is checked; the text fades alongside it. Destroying the GameObject
		// also ends the repeating invoke.
		if(PopupImage.color.a > 0f)
		{
			PopupImage.color = new Color(PopupImage.color.r,PopupImage.color.g,PopupImage.color.b,PopupImage.color.a - 0.05f);
			Amount_Text.color = new Color(Amount_Text.color.r,Amount_Text.color.g,Amount_Text.color.b,Amount_Text.color.a - 0.05f);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
