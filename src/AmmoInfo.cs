/*
 * Holds an ammo type with its count, starting each new record at multiplier one and zero delta.
 */
using UnityEngine;

public class AmmoInfo {

    public int Amount;
    public float Multiplier;
    public int Delta;

    public Doom_Namespace.AMMO_TYPE Ammo_Type;
    public AmmoInfo(int _amount, Doom_Namespace.AMMO_TYPE _type)
    {
        Multiplier = 1;
        Delta = 0;
        Amount = _amount;
        Ammo_Type = _type;
    }
}
