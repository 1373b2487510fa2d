/*
 * Prompt overlay for a Facebook like: init attaches it under the given parent, draws it last with
 * reset scale and position, and wires Yes and No. Both log the answer and destroy the overlay; Yes
 * also calls TNLinks.DoFacebookLike first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_FacebookLikeOverlay : MonoBehaviour {
    [SerializeField]
    private Button buttonYes;
    [SerializeField]
    private Button buttonNo;



    private UI_Screen_Base screenBase;


    public void InitFromController(UI_Screen_Base _screenBase, Transform parentTransform) {
        screenBase = _screenBase;
        if (parentTransform != null) {
            transform.parent = parentTransform;
        }

        transform.SetAsLastSibling();
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        UIHelper.AddButton(buttonYes, YesPressed);
        UIHelper.AddButton(buttonNo, NoPressed);


    }

    private void Close() {
        Destroy(gameObject);
    }


    private void NoPressed(GameObject go) {
        TNAnalytics.LogEvent("Facebook", "LikePressed", "false");
        Close();
    }

    private void YesPressed(GameObject go) {
        TNAnalytics.LogEvent("Facebook", "LikePressed", "true");
        TNLinks.DoFacebookLike();
        Close();
    }
    
}
