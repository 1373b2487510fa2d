using UnityEngine;


/// <summary>
/// Unity still calls the empty Update on this component every frame.
/// </summary>
public class BuildDateTime : MonoBehaviour
{
	public int poo;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
