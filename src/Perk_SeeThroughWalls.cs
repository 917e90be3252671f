/*
 * Exposes a chance to see loot through walls. UNCOMMON and RARE also get a multiplier bonus on
 * ammo pickups, and RARE gets extra maximum health. Setup builds a tooltip that lists only the
 * effects the rarity grants. OnBeforeAmmoAdded raises each pickup's multiplier, and ApplyPerk and
 * Dead add and remove the bonus health.
 */
using UnityEngine;

public class Perk_SeeThroughWalls : Perk 
{
	//THERE IS A % CHANCE TO SEE LOOT THROUGH THE WALLS,
	//ALSO ON HIGHER LEVELS OF THE PERK YOU WILL GET MORE BONUS AMMO 
	//FROM PICKUPS

	const float CHANCE_TO_SEE_THROUGH_INCREMENT = 0.04f;
	const float BONUS_AMMO_INCREMENT = 0.02f;
	const int BONUS_HEALTH_INCREMENT = 4;

	public float SeeThroughChance
	{
		get
		{
			// All three branches compute 0.04 per level, so rarity has no effect on this value.
			// Level 3 gives 0.12, shown as "12" in the tooltip.
			if ( PerkRarity == PERK_RARITY.RARE )	return CHANCE_TO_SEE_THROUGH_INCREMENT * (int)PerkLevel;
			else if ( PerkRarity == PERK_RARITY.UNCOMMON )	return CHANCE_TO_SEE_THROUGH_INCREMENT * (int)PerkLevel;
			else return CHANCE_TO_SEE_THROUGH_INCREMENT * (int)PerkLevel;
		}
	}
	/// <summary>
	/// NORMAL gives 0, which skips both the multiplier and the alert in OnBeforeAmmoAdded.
	/// </summary>
	public float BonusAmmo
	{
		get
		{
			if ( PerkRarity == PERK_RARITY.UNCOMMON )	return BONUS_AMMO_INCREMENT * (int)PerkLevel;
			else if ( PerkRarity == PERK_RARITY.RARE )	return BONUS_AMMO_INCREMENT * (int)PerkLevel;
			return 0f;
		}
	}
	/// <summary>
	/// Only RARE gives health, at 4 per level. The value is recomputed on each read, so ApplyPerk
	/// and Dead stay matched while rarity and level are unchanged.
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

	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.SEE_THROUGH;

		base.Setup ( setupAsRadomLevel );

		PerkName = "Explorer";
		
		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
		
		// A rarity outside these three leaves PerkTooltip_Body untouched.
		if ( PerkRarity == PERK_RARITY.NORMAL )
		{
			PerkTooltip_Body ="You have "+ "<color=\"red\">" + ((SeeThroughChance*100)).ToString("####") + "%</color>" + " chance to \nsee loot throught walls.";
		}
		else if ( PerkRarity == PERK_RARITY.UNCOMMON )
		{
			PerkTooltip_Body ="You have "+ "<color=\"red\">" + ((SeeThroughChance*100)).ToString("####") + "%</color>" + " chance to \nsee loot throught walls.\nYou gain "+ 
				"<color=\"red\">"+((BonusAmmo*100)).ToString("####")+"%</color>"+
					" more ammo when picked up.";
		}
		else if ( PerkRarity == PERK_RARITY.RARE )
		{
			PerkTooltip_Body ="You have "+ "<color=\"red\">" + ((SeeThroughChance*100)).ToString("####") + "%</color>" + " chance to \nsee loot throught walls.\nYou gain "+ 
				"<color=\"red\">"+((BonusAmmo*100)).ToString("####")+"%</color>"+ " more ammo when picked up.\nYou gain " + 
					"<color=\"red\">"+BonusHealth.ToString("####")+"</color>" + " bonus health.";
		}
	}

	public override void ApplyPerk ()
	{
		base.ApplyPerk ();

		PlayerManager.instance.Player.Health_Max += BonusHealth;

		// Current health is refilled to the raised maximum.
		PlayerManager.instance.Player.Health_Current = PlayerManager.instance.Player.Health_Max ;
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

	public override void OnBeforeAmmoAdded ( AmmoInfo _ammoInfo )
	{
		base.OnBeforeAmmoAdded( _ammoInfo );

		if ( BonusAmmo > 0 )
		{
			// The bonus is added to the pickup's multiplier, not its amount. At UNCOMMON level 3
			// the multiplier grows by 0.06, and the alert spawns on every pickup that gets the
			// bonus.
			_ammoInfo.Multiplier += BonusAmmo;

			PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
		}
	}

	public override void Dead ()
	{
		PlayerManager.instance.Player.Health_Max -= BonusHealth;

		// Current health is clamped in case it now exceeds the lowered maximum.
		if ( PlayerManager.instance.Player.Health_Current > PlayerManager.instance.Player.Health_Max )
			PlayerManager.instance.Player.Health_Current = PlayerManager.instance.Player.Health_Max;

		base.Dead ();
	}
}
