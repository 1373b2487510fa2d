/*
 * Holds one zone's entry on the level select map: the texts, images, picture button, badge and
 * line renderer that Pop_LevelSelect fills on each refresh. zoneIndex and isAvailable are written
 * in that refresh and read back by the press handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
public class Pop_LevelSelectItem : UI_Selectable_Base {

    [SerializeField]
    public TMPro.TextMeshProUGUI xpRequiredText;

    [SerializeField]
    public TMPro.TextMeshProUGUI puzzlePieceText;

    [SerializeField]
    public GameObject puzzlePieceGO;

    [SerializeField]
    public Button pictureButton;
    [SerializeField]
    public Pop_UIItemAvailable  itemAvailable;

    [SerializeField]
    public TMPro.TextMeshProUGUI levelNameText;

    [SerializeField]
    public Image[] pictureImages;

    [SerializeField]
    public UILineRenderer lineRenderer;
    [SerializeField]
    public GameObject testMarker;

    public float testPos;

    public int zoneIndex;
    public bool isAvailable;


}
