/*
 * Holds a serialized array of achievements for other code to read.
 */
using UnityEngine;

namespace BrivaVia
{
    public class AchievementManager : MonoBehaviour
    {
        public AbstractAchievement[] Achievements;
    }
}
