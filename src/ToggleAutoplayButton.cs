/*
 * A button that toggles the shared AutoPlayerBase.isActive flag and starts or stops AutoPlayer to
 * match.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleAutoplayButton : MonoBehaviour {
    [SerializeField] private Button button;

    void Start() {
        UIHelper.AddButton( this.button, this.ButtonPressed, true );

        AutoPlayer.StopActivity();
    }

    private void ButtonPressed( GameObject go ) {
        // isActive is not reset in Start, so the first press flips whatever value the flag already
        // holds.
        AutoPlayerBase.isActive = !AutoPlayerBase.isActive;
        if ( AutoPlayerBase.isActive ) {
            AutoPlayer.Start();
        }
        else {
            AutoPlayer.Stop();
        }
    }
}
