/*
 * Gives the player a flat cut to incoming damage. Setup sets the size from rarity and level, and
 * OnDamageInflictedToDoom subtracts it from each hit.
 */
using UnityEngine;

public class Perk_ReduceDmg : Perk 
{
	//REDUCING DAMABE BY AMOUT OF

	public const float AMOUNT_OF_DMG_REDUCED_INCREMENT = 0.5f;
	int AmoutOfDamageReduced;

	public override void Setup ( bool setupAsRadomLevel )
	{
		// PerkType is assigned before base.Setup runs. PerkRarity and PerkLevel are read only
		// after it returns.
		PerkType = PERK_TYPE.REDUCE_DMG;
		
		base.Setup ( setupAsRadomLevel );

		if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			AmoutOfDamageReduced = Mathf.RoundToInt ( 1f * (int)PerkLevel );
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			AmoutOfDamageReduced = Mathf.RoundToInt ( 1.5f * (int)PerkLevel );
		}
		else
		{
			// NORMAL rarity gives half a point per level through Mathf.RoundToInt, which rounds
			// halves to the even integer: level 1 gives 0, level 3 gives 2, level 5 gives 2.
			AmoutOfDamageReduced = Mathf.RoundToInt ( AMOUNT_OF_DMG_REDUCED_INCREMENT * (int)PerkLevel );
		}
		
		PerkName = "Body Armor";
		
		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
		PerkTooltip_Body = "Damage taken is reduced by "+"<color=\"red\">" + AmoutOfDamageReduced + "</color>";
	}

	protected override void DoomCloned ( Doom _doom  )
	{
		base.DoomCloned ( _doom );
	}

	protected override void WeaponFired ( WeaponBase _weapon )
	{
		base.WeaponFired ( _weapon );
	}

	protected override void BeforeDamageDealt ( DamageInfo _dmgInfo )
	{
		base.BeforeDamageDealt ( _dmgInfo );
	}

	protected override void OnDamageInflictedToDoom ( DamageInfo dmgInfo )
	{
		base.OnDamageInflictedToDoom ( dmgInfo );

		// The flat amount comes off whatever Amount the DamageInfo holds after the base handler
		// has run.
		dmgInfo.Amount -= AmoutOfDamageReduced;
	}


}
