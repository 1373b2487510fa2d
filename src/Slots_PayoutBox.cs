/*
 * Holds references to the line boxes that make up one slot machine payout display.
 */
using UnityEngine;

public class Slots_PayoutBox : MonoBehaviour {
    [SerializeField] public Slots_PayoutLineBox[] lineBoxes;
}
