/*
 * Static gem score text at z 0 that removes itself three seconds after InitFromController.
 */
using UnityEngine;
using TMPro;

public class Pop_BingoCardGemScorePopup : MonoBehaviour
{
    [SerializeField]
    TextMeshPro amountText;

    public void InitFromController(int amount)
    {
        Destroy(gameObject, 3);

        Vector3 pos = transform.position;
        pos.z = 0;
        transform.position = pos;

        amountText.text = amount.ToString();
    }

}
