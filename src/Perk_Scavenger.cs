/*
 * Gives a chance to refund ammo whenever ammo is subtracted, and extra maximum health at RARE
 * rarity. Setup computes the refund chance and the tooltip. AmmoSubstracted rolls for the refund.
 * ApplyPerk adds the bonus health and Dead takes it back.
 */
using UnityEngine;
using Doom_Namespace;

public class Perk_Scavenger : Perk 
{
	//FOR EVERY LEVEL THERE IS A % CHANCE THAT WHEN DOOM SHOOTS, 
	//AMMUNITION WILL NOT BE SUBSTRACTED

	const int BONUS_HEALTH_INCREMENT = 4;
	/// <summary>
	/// Recomputed from the current rarity and level on every read, and nonzero only for RARE at 4
	/// per level. ApplyPerk and Dead therefore add and remove the same amount as long as rarity and
	/// level stay unchanged between them.
	/// </summary>
	public int BonusHealth
	{
		get
		{
			if ( PerkRarity == PERK_RARITY.UNCOMMON )	return 0;
			else if ( PerkRarity == PERK_RARITY.RARE )	return BONUS_HEALTH_INCREMENT * (int)PerkLevel;
			return 0;
		}
	}

	const float SUCCESS_CHANGE_INCREMENT = 0.004f;
	float SuccessChangeTotal;

	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.SCAVANGER;

		base.Setup ( setupAsRadomLevel );

		SuccessChangeTotal = SUCCESS_CHANGE_INCREMENT * (int)PerkLevel;

		// UNCOMMON and RARE both use 0.008 per level, and other rarities use 0.004. Level 1 NORMAL
		// shows "0.4" in the tooltip, and UNCOMMON level 5 shows "4".
		if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			SuccessChangeTotal = 0.008f * (int)PerkLevel;
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			SuccessChangeTotal = 0.008f * (int)PerkLevel;
		}
		else
		{
			SuccessChangeTotal = SUCCESS_CHANGE_INCREMENT * (int)PerkLevel;
		}

		PerkName = "Scavenger";

		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";

		if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			PerkTooltip_Body ="You have "+ "<color=\"red\">" + ((SuccessChangeTotal*100)).ToString("##0.#") + "%</color>" + " chance that \nshooting will not consume any ammo. ";
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			PerkTooltip_Body ="You have "+ "<color=\"red\">" + ((SuccessChangeTotal*100)).ToString("##0.#") + "%</color>" + " chance that \nshooting will not consume any ammo.\nYou gain " + 
				"<color=\"red\">"+BonusHealth.ToString("####")+"</color>" + " bonus health.";
		}
		else
		{
			PerkTooltip_Body ="You have "+ "<color=\"red\">" + ((SuccessChangeTotal*100)).ToString("##0.#") + "%</color>" + " chance that \nshooting will not consume any ammo.";
		}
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
	}

	protected override void AmmoSubstracted(AMMO_TYPE _ammoType, int _amount)
	{
		base.AmmoSubstracted(_ammoType, _amount);

		// The ammo has already been taken at this point, so a successful roll gives back the same
		// amount of the same type and the shot costs nothing.
		if ( PrefabManager.instance.RollDice ( SuccessChangeTotal ) )
		{
			PlayerManager.instance.AddAmmo ( _amount, _ammoType );
			
			PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
		}
	}

	public override void Dead ()
	{
		PlayerManager.instance.Player.Health_Max -= BonusHealth;
		
		// Lowering the maximum can leave current health above it, so current health is clamped
		// down.
		if ( PlayerManager.instance.Player.Health_Current > PlayerManager.instance.Player.Health_Max )
			PlayerManager.instance.Player.Health_Current = PlayerManager.instance.Player.Health_Max;
		
		base.Dead ();
	}

	public override void ApplyPerk ()
	{
		base.ApplyPerk ();
		
		PlayerManager.instance.Player.Health_Max += BonusHealth;
		
		// Current health is set to the raised maximum, so applying the perk also fully heals the
		// player.
		PlayerManager.instance.Player.Health_Current = PlayerManager.instance.Player.Health_Max ;
	}
}
