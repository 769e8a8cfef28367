/*
 * Holds inspector references to the parent transforms for air and ground slots.
 */
using UnityEngine;
public class IngameSlots : MonoBehaviour
{
    public Transform AirSlots;
    public Transform GroundSlots;
}
