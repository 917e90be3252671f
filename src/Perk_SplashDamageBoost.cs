/*
 * Scales splash damage up by a percentage set by rarity and level. BeforeDamageDealt applies it
 * straight to DamageInfo.Amount.
 */
using UnityEngine;

public class Perk_SplashDamageBoost : Perk 
{
	const float SPLASH_BONUS_MULTIPLIER_INCREMENT = 0.04f;	//every level give 4% of extra damage

	/// <summary>
	/// Recomputed on each read: 0.08 per level for UNCOMMON, 0.16 for RARE and 0.04 otherwise.
	/// </summary>
	float SplashDamageBonusTotal
	{
		get
		{
			if ( PerkRarity == PERK_RARITY.UNCOMMON )
			{
				return 0.08f * (int)PerkLevel;
			}
			else if ( PerkRarity == PERK_RARITY.RARE )
			{
				return 0.16f * (int)PerkLevel;
			}
			
			return SPLASH_BONUS_MULTIPLIER_INCREMENT* (int)PerkLevel;
		}
	}
	
	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.SPLASH_DMG;
		
		base.Setup ( setupAsRadomLevel );

		PerkName = "Sapper";
		
		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
		PerkTooltip_Body = "Gives "+"<color=\"red\">" +SplashDamageBonusTotal * 100f +"%</color>"+ " Bonus Splash damage";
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

		if ( _dmgInfo.IsSplashDamage )
		{
			// The cast truncates. Amount 10 with RARE level 2 gives 10 × 1.32 = 13.2, which is
			// stored as 13.
			_dmgInfo.Amount  = (int)(_dmgInfo.Amount * (SplashDamageBonusTotal + 1f));
		}
	}
}
