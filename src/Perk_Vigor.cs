/*
 * Raises the player's maximum health by an amount set by rarity and level. ApplyPerk adds it and
 * refills health, and Dead removes it and clamps current health.
 */
using UnityEngine;

public class Perk_Vigor : Perk 
{
	const int BONUS_HEALTH_INCREMENT = 2;

	/// <summary>
	/// The bonus is 4 per level for UNCOMMON, 8 for RARE and 2 otherwise. It is recomputed on each
	/// read, so the amount Dead removes matches what ApplyPerk added while rarity and level are
	/// unchanged.
	/// </summary>
	int BonusHealthTotal
	{
		get
		{
			if ( PerkRarity == PERK_RARITY.UNCOMMON )
			{
				return 4 * (int)PerkLevel;
			}
			else if ( PerkRarity == PERK_RARITY.RARE )
			{
				return 8 * (int)PerkLevel;
			}
			
			return BONUS_HEALTH_INCREMENT* (int)PerkLevel;
		}
	}

	public override void ApplyPerk ()
	{
		base.ApplyPerk ();

		PlayerManager.instance.Player.Health_Max += BonusHealthTotal;

		// Current health is refilled to the new maximum before the perk alert is shown.
		PlayerManager.instance.Player.Health_Current = PlayerManager.instance.Player.Health_Max ;

		PerkAlert.SpawnPerkAlert ( PlayerManager.instance.Player.transform, PerkName );
	}

	public override void Setup ( bool setupAsRadomLevel )
	{
		PerkType = PERK_TYPE.VIGOR;

		base.Setup ( setupAsRadomLevel );

		PerkName = "Vigor";

		PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
		PerkTooltip_Body = "Gives "+"<color=\"red\">" +BonusHealthTotal +"</color>"+ " Bonus" +" Health";
	}

	protected override void PerkAdded ()
	{
		base.PerkAdded ();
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
	}

	public override void Dead ()
	{
		Debug.Log ("vigor dead");

		PlayerManager.instance.Player.Health_Max -= BonusHealthTotal;

		// Removing the bonus can leave current health above the new maximum, so it is clamped.
		if ( PlayerManager.instance.Player.Health_Current > PlayerManager.instance.Player.Health_Max )
			PlayerManager.instance.Player.Health_Current = PlayerManager.instance.Player.Health_Max;

		base.Dead ();
	}
}
