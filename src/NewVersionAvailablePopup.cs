using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewVersionAvailablePopup : MonoBehaviour
{
    [SerializeField]
    Button updateButton;
    [SerializeField]
    Button closeButton;


    [SerializeField]
    TextMeshProUGUI textFromServer;

    // Use this for initialization
    void Start()
    {
        // The popup removes itself unless the player is logged in and the server has sent version
        // info.
        if (FirebaseHelper.IsLoggedIn() == false)
        {
            CloseIt();
            return;
        }

        if (GameVars.serverAppVersionControlItem == null)
        {
            CloseIt();
            return;
        }

        textFromServer.text = GameVars.serverAppVersionControlItem.text;

        UIHelper.AddButton(updateButton,UpdatePressed);
        UIHelper.AddButton(closeButton, ClosePressed);

        float serverVersionNum=0;
        float thisVersionNum=0;


        // Both versions are read as plain floats; if either fails to parse, the popup closes.
        bool one = float.TryParse(GameVars.serverAppVersionControlItem.version, out serverVersionNum);
        bool two = float.TryParse(Application.version, out thisVersionNum);

        Debug.Log("Versions: this:" + thisVersionNum.ToString()+ "  test:"+serverVersionNum.ToString());
        Debug.Log("VersionsOK: this:" + two.ToString() + "  test:" + one.ToString());

        if (one == true && two!=false)
        {

			// The popup stays open only when the server version is higher; an equal or lower one
			// closes it.
			if (serverVersionNum > thisVersionNum) {

							// show update

					} else {

							// close
					CloseIt();

			}

        }
        else
        {
            CloseIt();
        // there was a problem with the check
        }
    }

    void UpdatePressed()
    {
        Application.OpenURL("market://details?id=com.example.bingoapp");
    }
    void ClosePressed()
    {
        CloseIt();
    }

    void CloseIt()
    {
        // Closing destroys the whole popup, so it won't show again in this scene.
        Destroy(gameObject);
    }

}
