/*
 * Holds a reference to the food Energy component.
 */
using UnityEngine;


namespace BrivaVia
{
    public class EnergyManager : MonoBehaviour
    {
        public Energy Food;
    }
}
