/*
 * Adds a flat damage bonus to hits that use rockets. Setup fixes the bonus from rarity and level,
 * and BeforeDamageDealt applies it to each matching DamageInfo.
 */
using UnityEngine;
using Doom_Namespace;

public class Perk_Rocketeer : Perk 
{
	//INCREASES THE BONUS DAMAGE FOR ROCKETS OF AN AMOUNT

	const int BONUS_DAMAGE_INCREMENT = 2;

	AMMO_TYPE AmmoType;
	int BonusDamageTotal;

	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.ROCKETEER;
		
		base.Setup ( setupAsRadomLevel );

		AmmoType = AMMO_TYPE.ROCKETS;

		PerkName = "Rocketeer";
		
		if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			// Per level the bonus is 4 for UNCOMMON, 8 for RARE and 2 otherwise, so a RARE perk
			// whose level casts to 3 adds 24.
			BonusDamageTotal = 4 * (int)PerkLevel;
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			BonusDamageTotal = 8 * (int)PerkLevel;
		}
		else
		{
			BonusDamageTotal = BONUS_DAMAGE_INCREMENT * (int)PerkLevel;
		}

		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
		PerkTooltip_Body = "Gives "+"<color=\"red\">" + BonusDamageTotal +"</color>"+ " Bonus Damage for your "+"<color=\"red\">"+ AMMO_TYPE.ROCKETS.ToString() +"</color>";
	}
	
	protected override void DoomCloned ( Doom _doom  )
	{
		base.DoomCloned ( _doom );
	}

	protected override void WeaponFired ( WeaponBase _weapon  )
	{
		base.WeaponFired ( _weapon  );
	}
	
	protected override void BeforeDamageDealt ( DamageInfo _dmgInfo )
	{
		base.BeforeDamageDealt ( _dmgInfo );

		// Hits with any other ammo type pass through unchanged.
		if ( _dmgInfo.Ammo_Type == AmmoType )
		{
			_dmgInfo.Amount += BonusDamageTotal;
		}
	}




}
