/*
 * Floating XP amount at z 0 that rises one unit per second until it is destroyed two seconds after
 * InitFromController.
 */
using UnityEngine;
using TMPro;


public class Pop_BingoCardXpPopup : MonoBehaviour {

    [SerializeField]
    TextMeshPro amountText;


    public void InitFromController(int amount)
    {

        Destroy(gameObject, 2);

        Vector3 pos = transform.position;
        pos.z = 0;
        transform.position = pos;

        amountText.text = amount.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 v = transform.position;
        v += new Vector3(0, 1, 0) * Time.deltaTime;
        transform.position = v;

    }
}
