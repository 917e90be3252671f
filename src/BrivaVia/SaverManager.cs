using UnityEngine;


namespace BrivaVia
{
	/// <summary>
	/// Holds the two saver slots; the classes shown read and write through the Lantelin slot only.
	/// </summary>
	public class SaverManager : MonoBehaviour 
	{
		/// <summary>
		/// Used for all persistence by the reward path, time checkers and rate-me state.
		/// </summary>
		public AbstractSaver Lantelin;
		public AbstractSaver Game;
	}
}
