/*
 * A button that opens and closes a stats box. Each press flips isShowing and shows or hides the
 * box, refreshing the text from AutoPlayer.ShowStats only when the box opens.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShowAutoplayStatsButton : MonoBehaviour {

    [SerializeField] private Button button;
    [SerializeField] private GameObject statsBox;
    [SerializeField] private TextMeshProUGUI statsText;

    private bool isShowing;

    void Start() {
        UIHelper.AddButton( this.button, this.ButtonPressed, true );
        this.isShowing = false;
        // The box starts hidden to match isShowing being false, so the first press opens it.
        this.statsBox.SetActive( false );
    }

    private void ButtonPressed( GameObject go ) {
        if ( this.isShowing == false ) {
            this.isShowing = true;
            this.statsText.text = AutoPlayer.ShowStats();
        }
        else {
            this.isShowing = false;
        }

        this.statsBox.SetActive( this.isShowing );
    }
}
