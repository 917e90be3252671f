/*
 * At each new sector and whenever a Doom is cloned, rolls for a chance to add railgun and doomgun
 * to Doom, plus cells at RARE rarity. NextSectorReached and DoomCloned both call
 * CheckToActivatePerk. The PerkAlreadyTriggered flag stops the weapons from being granted again
 * until DoomCloned clears it.
 */
using UnityEngine;
using Doom_Namespace;

public class Perk_Weapon_Energetic : Perk 
{
	//FOR EVERY LEVEL THERE IS A % CHANCE THAT WHEN
	//SECTOR IS BEGINNING DOOM WILL SPAWN WITH ENERGETIC WEAPONS
	
	const int STARTING_AMMO_INCREMENT = 1;
	const float CHANCE_TO_GET_WEAPON = 0.04f;
	
	/// <summary>
	/// This gives one cell per level and is used only at RARE rarity.
	/// </summary>
	int BonusAmmoTotal
	{
		get
		{
			return STARTING_AMMO_INCREMENT * (int)PerkLevel;
		}
	}
	
	/// <summary>
	/// The chance is 0.04 per level at every rarity, so level 3 gives 0.12, shown in the tooltip as
	/// twelve percent.
	/// </summary>
	float ChanceToGetWeaponTotal
	{
		get
		{
			return CHANCE_TO_GET_WEAPON* (int)PerkLevel;
		}
	}
	
	/// <summary>
	/// The flag is set after a successful trigger and cleared only in DoomCloned.
	/// </summary>
	bool PerkAlreadyTriggered;
	
	public override void ApplyPerk ()
	{
		base.ApplyPerk ();
	}
	
	
	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.WEAPON_ENERGETIC;
		
		base.Setup ( setupAsRadomLevel );
		
		PerkName = "Tesla";
		
		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
		
		if ( PerkRarity == PERK_RARITY.NORMAL )
		{
			PerkTooltip_Body = "There is " +"<color=\"red\">"+ChanceToGetWeaponTotal * 100 +"%</color>"+" chance\nthat <color=\"red\">Railgun</color> is equiped\nwhen entering new sector.";
		}
		else if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			PerkTooltip_Body = "There is " +"<color=\"red\">"+ChanceToGetWeaponTotal * 100 +"%</color>"+" chance that <color=\"red\">Railgun</color> & <color=\"red\">Doomgun</color>\nis equiped when entering new sector.";
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			PerkTooltip_Body = "There is " +"<color=\"red\">"+ ChanceToGetWeaponTotal * 100 +"%</color>"+ " chance that <color=\"red\">Railgun</color>"+
				" & <color=\"red\">Doomgun</color>\n is equiped whenentering new sector.\nAlso there is the same chance to get \n<color=\"red\">" + BonusAmmoTotal+"</color>"+ " "+
					"bonus ammunition\nafter entering new sector. ";
		}
	}
	
	protected override void PerkAdded ()
	{
		base.PerkAdded ();
	}
	
	protected override void NextSectorReached ( int _sectorNumber )
	{
		base.NextSectorReached ( _sectorNumber );
		
		CheckToActivatePerk ();
	}
	
	void CheckToActivatePerk()
	{
		if ( PerkRarity == PERK_RARITY.NORMAL )
		{
			// RollDice is called before the flag is checked. A roll still happens after the perk
			// has triggered, but its result no longer grants anything.
			if ( PrefabManager.instance.RollDice ( ChanceToGetWeaponTotal ) && PerkAlreadyTriggered == false )
			{
				PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.RAILGUN );
				
				PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
				
				PerkAlreadyTriggered = true;
			}
		}
		else if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			if ( PrefabManager.instance.RollDice ( ChanceToGetWeaponTotal ) && PerkAlreadyTriggered == false  )
			{
				PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.RAILGUN );
				PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.DOOMGUN );
				
				PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
				
				PerkAlreadyTriggered = true;
			}
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			// At RARE the flag gates only the weapons, so every successful roll still adds cells
			// and shows the alert, sector after sector.
			if ( PrefabManager.instance.RollDice ( ChanceToGetWeaponTotal ) )
			{
				if ( PerkAlreadyTriggered == false )
				{
					PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.RAILGUN );
					PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.DOOMGUN );
				}
				
				// At level 4, each success adds 4 cells.
				PlayerManager.instance.AddAmmo ( BonusAmmoTotal, AMMO_TYPE.CELLS );
				
				PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
				
				PerkAlreadyTriggered = true;
			}
		}
	}
	
	protected override void DoomCloned ( Doom _doom )
	{
		Debug.Log ("SemTu!!!!!!!");
		
		// The flag is cleared before the check below, so the clone can receive the weapons again
		// straight away.
		PerkAlreadyTriggered = false;
		
		base.DoomCloned ( _doom );
		
		CheckToActivatePerk ();
		
	}
	
	protected override void WeaponFired ( WeaponBase _weapon  )
	{
		base.WeaponFired ( _weapon  );

	}
	
	protected override void BeforeDamageDealt ( DamageInfo _dmgInfo )
	{
		base.BeforeDamageDealt ( _dmgInfo );
	}
	
	public override void Dead ()
	{
		base.Dead ();
	}
}
