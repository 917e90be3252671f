/*
 * Adds a flat damage bonus to hits that use cells. Setup fixes the bonus from rarity and level,
 * and BeforeDamageDealt applies it to each matching DamageInfo.
 */
using UnityEngine;
using Doom_Namespace;

public class Perk_Scientist : Perk 
{
	//INCREASES THE BONUS DAMAGE FOR CELLS OF AN AMOUNT

	const int BONUS_DAMAGE_INCREMENT = 2;
	
	AMMO_TYPE AmmoType;
	int BonusDamageTotal;
	
	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.SCIENTIST;
		
		base.Setup ( setupAsRadomLevel );

		AmmoType = AMMO_TYPE.CELLS;
		
		PerkName = "Scientist";

		if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			// Per level the bonus is 4 for UNCOMMON, 8 for RARE and 2 otherwise, so an UNCOMMON
			// perk whose level casts to 2 adds 8.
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
		PerkTooltip_Body = "Gives "+ "<color=\"red\">" + BonusDamageTotal +"</color>"+ " Bonus Damage for your " + "<color=\"red\">"+ AMMO_TYPE.CELLS.ToString() +"</color>";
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
