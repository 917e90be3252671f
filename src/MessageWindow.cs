using UnityEngine;
using UnityEngine.UI;
using Doom_Namespace;

/// <summary>
/// Shows a message, and the perk or weapon it names, until the close button hides it.
/// </summary>
public class MessageWindow : MonoBehaviour
{
	public Text Message_Text;
	public Text Detail_Text;
	public Button Close_Button;

	public void ShowMessage(string text)
	{
		ShowMessage(text, Perk.PERK_TYPE.NONE, Perk.PERK_RARITY.NORMAL, 0, WEAPON_TYPE.NONE);
	}

	public void ShowMessage(string text, Perk.PERK_TYPE perkType, Perk.PERK_RARITY perkRarity, int perkLevel, WEAPON_TYPE weaponType)
	{
		string detail = string.Empty;
		if (perkType != Perk.PERK_TYPE.NONE)
		{
			detail = perkType + " (" + perkRarity + ", level " + perkLevel + ")";
		}
		else if (weaponType != WEAPON_TYPE.NONE)
		{
			detail = PrefabManager.instance.GetWeaponDataByType(weaponType).WeaponName;
		}

		Debug.Log("Message: " + text + (detail != string.Empty ? " | " + detail : string.Empty));
		Message_Text.text = text;
		Detail_Text.text = detail;
		Detail_Text.gameObject.SetActive(detail != string.Empty);
		gameObject.SetActive(true);
	}

	public void CloseClicked()
	{
		gameObject.SetActive(false);
	}
}
