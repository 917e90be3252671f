using UnityEngine;


namespace BrivaVia
{
    /// <summary>
    /// Holder that gives Lantelin.SignUp access to the daily reward track.
    /// </summary>
    public class SignUp : MonoBehaviour
    {
        public DailyRewardPath DailyRewardPath;
    }
}
