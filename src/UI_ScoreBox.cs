using UnityEngine;
using UnityEngine.UI;

public class UI_ScoreBox : MonoBehaviour {

	[SerializeField]
	private Text cashText;

	private int currentScore;

	// Use this for initialization
	void Start () { 
		// Starts below zero so the shown value differs from a zero score.
		currentScore = -1;
	}
	
	// Update is called once per frame
	void Update () {

		// Text is rewritten only when the call reports a change, not every frame.
		if(TNUtils.UpdateIntIncrementer (ref currentScore, GameVars.score) == true) {
			cashText.text = currentScore.ToString ();
		}
	
	}
}
