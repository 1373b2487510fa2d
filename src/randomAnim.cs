/*
 * Starts the sunflower animation clip at a random point within its length.
 */
using UnityEngine;

public class randomAnim : MonoBehaviour {

	void Start()
    {
        GetComponent<Animation>()["sunflower"].time = Random.Range(0, GetComponent<Animation>()["sunflower"].length);
    }

    
    void Update()
    {
        
    }
}
