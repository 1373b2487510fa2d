/*
 * Holds a sticker entry's value text, amount text and image for other code to fill; it adds no
 * behavior to its selectable base.
 */
using AdvancedInspector;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Pop_StickerItem : UI_Selectable_Base
{
    [SerializeField]
    public TextMeshProUGUI textValue;
    [SerializeField]
    public TextMeshProUGUI textAmt;

    [SerializeField]
    public Image stickerImage;
}
