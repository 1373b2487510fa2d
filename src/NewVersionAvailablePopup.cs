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

        System.Version serverVersionNum=null;
        System.Version thisVersionNum=null;


        // Both versions are read part by part; if either fails to parse, the popup closes.
        bool serverVersionOK = TryParseVersion(GameVars.serverAppVersionControlItem.version, out serverVersionNum);
        bool thisVersionOK = TryParseVersion(Application.version, out thisVersionNum);

        Debug.Log("Versions: this:" + thisVersionNum + "  test:" + serverVersionNum);
        Debug.Log("VersionsOK: this:" + thisVersionOK.ToString() + "  test:" + serverVersionOK.ToString());

        if (serverVersionOK == true && thisVersionOK!=false)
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

    /// <summary>
    /// Reads a dotted version such as "1.10" as whole-number parts, so it is above "1.9" whatever the
    /// device's decimal sign; missing parts count as 0, so "1", "1.0" and "1.0.0" are the same version.
    /// </summary>
    static bool TryParseVersion(string text, out System.Version version)
    {
        string[] parts = (text + ".0.0.0").Split('.');
        return System.Version.TryParse(string.Join(".", parts, 0, 4), out version);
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
