/*
 * Holds the position, name and score text fields of one high score row.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_HighScoreItem : MonoBehaviour {

    [SerializeField]
    public TMPro.TextMeshProUGUI positionText;
    [SerializeField]
    public TMPro.TextMeshProUGUI nameText;
    [SerializeField]
    public TMPro.TextMeshProUGUI scoreText;
}
