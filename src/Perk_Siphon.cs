/*
 * Gives the player a chance to restore a fixed amount of health each time BeforeDamageDealt runs.
 * Setup fixes the chance and the heal size from rarity and level.
 */
using UnityEngine;

public class Perk_Siphon : Perk 
{
	//ADDS CHANCE TO HEAL
	//DOOM TO DOOM WHEN HE DOES DAMAGE

	public const float CHANCE_TO_HEAL_INCREMENT = 0.002f;
	float ChanceToHealTotal;
	float HealthHealed;

	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.SIPHON;

		base.Setup ( setupAsRadomLevel );

		// All three rarities use 0.002 per level, so only the heal size below depends on rarity.
		if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			ChanceToHealTotal = CHANCE_TO_HEAL_INCREMENT * (int)PerkLevel;
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			ChanceToHealTotal = CHANCE_TO_HEAL_INCREMENT * (int)PerkLevel;
		}
		else
		{
			ChanceToHealTotal = CHANCE_TO_HEAL_INCREMENT * (int)PerkLevel;
		}

		if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			// The heal is 3 for UNCOMMON, 6 for RARE and 1 otherwise. These are whole numbers, so
			// the RoundToInt in BeforeDamageDealt leaves them unchanged.
			HealthHealed = 3;
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			HealthHealed = 6;
		}
		else
		{
			HealthHealed = 1;
		}

		PerkName = "Survivor";
		
		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
		PerkTooltip_Body = "You have "+"<color=\"red\">"+ChanceToHealTotal * 100 +"%</color>" +" chance to heal for\n <color=\"red\">" +HealthHealed+"</color>"+ " healh when the damage is dealt to enemy.";
	}

	protected override void DoomCloned ( Doom _doom )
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
		
		// There is one roll per damage event, so heals can repeat as often as damage is dealt.
		if  ( PrefabManager.instance.RollDice ( ChanceToHealTotal  ) )
		{
			PlayerManager.instance.AddHealthToDoom ( Mathf.RoundToInt(HealthHealed), Doom_Namespace.MEDIKIT_TYPE.NONE );

			PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
		}
	}

}
