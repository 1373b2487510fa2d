/*
 * Holds the UI pieces of one daily task row for other code to fill. SetImageSprite picks the icon
 * by index, and SetCompleted shows the tick and hides the cross, or the other way round.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PathologicalGames;

public class Pop_UI_DailyTaskItem : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI taskText;
    [SerializeField]
    public GameObject tickGO;
    [SerializeField]
    public GameObject crossGO;

    [SerializeField]
    public TextMeshProUGUI numGemsText;

    [SerializeField]
    public Image iconImage;

    [SerializeField]
    public Image fillBarImage;

    [SerializeField]
    public Sprite[] imageSprites;

    [SerializeField]
    public TextMeshProUGUI fillbarText;

    /// <summary>
    /// The index must be in range for imageSprites.
    /// </summary>
    public void SetImageSprite(int index)
    {
        iconImage.sprite = imageSprites[index];
    }

    public void SetCompleted(bool completed)
    {
        tickGO.SetActive(completed);
        crossGO.SetActive(!completed);
    }

}
