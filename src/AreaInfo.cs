/// <summary>
/// One area of the game. CombatManager.SectorCleared changes the instance it gets, so this is a
/// class.
/// </summary>
[System.Serializable]
public class AreaInfo
{
	/// <summary>
	/// 0-based; indexes MapPieceUI.LevelColors.
	/// </summary>
	public int AreaID;
	/// <summary>
	/// CombatManager's enemy curve assumes AreaID * 10.
	/// </summary>
	public int MAX_SECTORS = 10;
	public int AreaProgressThisRun;
	public string Area_Code;
	public string AreaName;

	public int OverallLevelNumber()
	{
		return AreaID * MAX_SECTORS + AreaProgressThisRun;
	}
}
