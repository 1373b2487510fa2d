/*
 * Shows one help page out of several: InitFromButton parents it as the last sibling with reset
 * scale and position. It keeps the page whose screenID matches and destroys the rest, so the
 * overlay cannot switch pages afterwards. ShowScreen is an inspector test that only toggles pages
 * active, so it can be run repeatedly. The close button destroys the whole overlay.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;

public class Pop_HelpOverlay : MonoBehaviour {
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Pop_HelpOverlayPage[] pages;

    [SerializeField]
    [Group("Test")]
    private HelpScreen screenToShow;


    [Inspect]
    [Group("Test")]
    private void ShowScreen() {
        foreach (var page in pages) {
            if (page.screenID == screenToShow) {
                page.gameObject.SetActive(true);
            } else {
                page.gameObject.SetActive(false);
            }
        }
    }


    public void InitFromButton(HelpScreen screen, Transform parentTransform) {
        transform.parent = parentTransform;
        transform.SetAsLastSibling();
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        UIHelper.AddButton(closeButton, ClosePressed);


        foreach (var page in pages) {
            if (page.screenID == screen) {
                page.gameObject.SetActive(true);
            } else {
                Destroy(page.gameObject);
            }
        }
    }

    private void ClosePressed(GameObject go) {
        Destroy(gameObject);
    }
}
