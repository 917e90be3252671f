namespace Doom_Namespace
{
	public enum AMMO_TYPE
	{
		NONE,
		BULLETS,
		SHELLS,
		ROCKETS,
		CELLS
	}

	/// <summary>
	/// The integer value is the row of PlayerManager.Data_Weapons, so every weapon has a row.
	/// </summary>
	public enum WEAPON_TYPE
	{
		NONE,
		PISTOL,
		SHOTGUN,
		MACHINEGUN,
		MINIGUN,
		ROCKET_LAUNCHER,
		RAILGUN,
		DOOMGUN
	}

	/// <summary>
	/// NONE marks heals made by perks.
	/// </summary>
	public enum MEDIKIT_TYPE
	{
		NONE,
		NORMAL
	}

	public enum REWARD_CHEST
	{
		CHEST_WOODEN,
		CHEST_IRON,
		CHEST_SILVER,
		CHEST_GOLD,
		CHEST_SPECIAL_AD
	}
}
