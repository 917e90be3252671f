/*
 * Raises the damage multiplier of direct (non-splash) hits. Setup fixes the bonus from rarity and
 * level, and BeforeDamageDealt adds it to each direct hit.
 */
using UnityEngine;

public class Perk_Sniper : Perk 
{
	//INCREASE DIRECT DAMAGE OF WEAPONS
	
	const float DIRECT_DAMAGE_MULTIPLIER_INCREMET = 0.02f;	//every level give 2% of extra damage
	float DirectDamageBonusTotal;
	
	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.SNIPER;
		
		base.Setup ( setupAsRadomLevel );

		// Per level the bonus is 0.04 for UNCOMMON, 0.08 for RARE and 0.02 otherwise. RARE level 3
		// gives 0.24, shown as "24%".
		if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			DirectDamageBonusTotal = 0.04f * (int)PerkLevel;
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			DirectDamageBonusTotal = 0.08f * (int)PerkLevel;
		}
		else
		{
			DirectDamageBonusTotal = DIRECT_DAMAGE_MULTIPLIER_INCREMET * (int)PerkLevel;
		}
		
		PerkName = "Sniper";
		
		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
		PerkTooltip_Body = "Your direct hit damage is increased\nby "+"<color=\"red\">" +((DirectDamageBonusTotal*100)).ToString("##0.#")+ "%</color>"+".";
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

		// Splash hits get nothing. Direct hits add to Multiplier rather than replacing it, so any
		// value already there is kept.
		if ( _dmgInfo.IsSplashDamage )
		{

		}
		else 
		{
			_dmgInfo.Multiplier += DirectDamageBonusTotal;
		}
	}
	
}
