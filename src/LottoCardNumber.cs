/*
 * One slot on the lotto card: Init shows a number and hides the tick and particles, and Collected
 * shows the tick and plays the particle burst.
 */
using UnityEngine;
using TMPro;

public class LottoCardNumber : MonoBehaviour
{
	[SerializeField]
    public TextMeshPro numberText;

    [SerializeField]
    public GameObject tickGO;

    [SerializeField]
    public ParticleSystem particleSystem;

    public void Init(int ballNumber)
    {
        tickGO.SetActive(false);

        particleSystem.gameObject.SetActive(false);
        particleSystem.Stop();

        numberText.text = ballNumber.ToString();
    }

    public void Collected()
    {
        tickGO.SetActive(true);
        particleSystem.gameObject.SetActive(true);
        particleSystem.Play();
    }
}
