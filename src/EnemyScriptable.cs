/*
 * Defines an asset type holding an enemy's sprite plus min/max ranges for attack cooldown, health
 * and damage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Enemy_1",menuName = "Enemy/Create New")]
public class  EnemyScriptable : ScriptableObject
{
	public Sprite Enemy_Image;
	public float AttackCD_Min;
	public float AttackCD_Max;
	public int Health_Min;
	public int Health_Max;
	public int Damage_Min;
	public int Damage_Max;
}
