/*
 * At each new sector and whenever a Doom is cloned, rolls for a chance to add machinegun and
 * shotgun to Doom, plus bullets and shells at RARE rarity. NextSectorReached and DoomCloned both
 * call CheckToActivatePerk. The PerkAlreadyTriggered flag stops the weapons from being granted
 * again until DoomCloned clears it.
 */
using UnityEngine;
using Doom_Namespace;

public class Perk_Weapon_Assault : Perk 
{
	//FOR EVERY LEVEL THERE IS A % CHANCE THAT WHEN
	//SECTOR IS BEGINNING DOOM WILL SPAWN WITH ASSAULT WEAPONS

	const int STARTING_AMMO_INCREMENT = 1;
	const float CHANCE_TO_GET_WEAPON = 0.04f;

	/// <summary>
	/// This gives one round of each ammo type per level and is used only at RARE rarity.
	/// </summary>
	int BonusAmmoTotal
	{
		get
		{
			return STARTING_AMMO_INCREMENT * (int)PerkLevel;
		}
	}

	/// <summary>
	/// The chance is 0.04 per level at every rarity, so level 5 gives 0.2, shown as "20%".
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
		PerkType = PERK_TYPE.WEAPON_ASSAULT;

		base.Setup ( setupAsRadomLevel );
		
		PerkName = "Assault";

		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";

		if ( PerkRarity == PERK_RARITY.NORMAL )
		{
			PerkTooltip_Body = "There is " +"<color=\"red\">"+ChanceToGetWeaponTotal * 100 +"%</color>"+" chance\nthat <color=\"red\">Machinegun</color> is equiped\nwhen entering new sector.";
		}
		else if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			PerkTooltip_Body = "There is " +"<color=\"red\">"+ChanceToGetWeaponTotal * 100 +"%</color>"+" chance\nthat <color=\"red\">Machinegun</color> & <color=\"red\">Shotgun</color> is equiped\n when entering new sector.";
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			PerkTooltip_Body = "There is " +"<color=\"red\">"+ ChanceToGetWeaponTotal * 100 +"%</color>"+" chance\nthat <color=\"red\">Machinegun</color> & <color=\"red\">Shotgun</color> is equiped when\nentering new sector. Also there is the same" +
				"\nchance to get <color=\"red\">" + BonusAmmoTotal+"</color>"+ " bonus ammunition\nafter entering new sector. ";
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
				PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.MACHINEGUN );
				
				PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
				
				PerkAlreadyTriggered = true;
			}
		}
		else if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			if ( PrefabManager.instance.RollDice ( ChanceToGetWeaponTotal ) && PerkAlreadyTriggered == false  )
			{
				PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.MACHINEGUN );
				PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.SHOTGUN );
				
				PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
				
				PerkAlreadyTriggered = true;
			}
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			// At RARE the flag gates only the weapons, so every successful roll still adds ammo
			// and shows the alert, sector after sector.
			if ( PrefabManager.instance.RollDice ( ChanceToGetWeaponTotal ) )
			{
				if ( PerkAlreadyTriggered == false )
				{
					PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.MACHINEGUN );
					PlayerManager.instance.AddWeaponToDoom ( WEAPON_TYPE.SHOTGUN );
				}
				
				// At level 4, each success adds 4 bullets and 4 shells.
				PlayerManager.instance.AddAmmo ( BonusAmmoTotal, AMMO_TYPE.BULLETS );
				PlayerManager.instance.AddAmmo ( BonusAmmoTotal, AMMO_TYPE.SHELLS );
				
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
