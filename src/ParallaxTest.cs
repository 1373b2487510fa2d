/*
 * Moves this object along x by scaler times the distance the other object has moved from its
 * starting x; with scaler 0.5, a move of 4 shifts this object by 2.
 */
using UnityEngine;

public class ParallaxTest : MonoBehaviour
{
    [SerializeField]
    float scaler;
    [SerializeField]
    GameObject otherObject;

    float origX;
    float otherOrigX;



    // Use this for initialization
    void Start()
    {
        origX = transform.position.x;
        otherOrigX = otherObject.transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        float dist = otherObject.transform.position.x - otherOrigX;
        dist = dist * scaler;
        Vector3 v = transform.position;
        v.x = origX + dist;
        transform.position = v;
    }
}
