/*
 * Tags a help page with the help screen it belongs to.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_HelpOverlayPage : MonoBehaviour {
    [SerializeField]
    public HelpScreen screenID;
}
