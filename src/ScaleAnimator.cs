/*
 * Pulses the object's scale around its starting scale by adding sin(realtime × speed) × scaler to
 * every axis each frame.
 */
using UnityEngine;

public class ScaleAnimator : MonoBehaviour {
    [SerializeField] private float speed;
    [SerializeField] private float scaler;
    private Vector3 initialScale;


    // Use this for initialization
    void Start() {
        this.initialScale = this.transform.localScale;
    }

    // Update is called once per frame
    void Update() {
        // realtimeSinceStartup ignores timeScale, so the pulse continues while the game is paused.
        // Example: a scaler of 0.1 swings each axis 0.1 either way.
        float scale = Mathf.Sin( Time.realtimeSinceStartup * speed ) * scaler;

        Vector3 target = this.initialScale + new Vector3( scale, scale, scale );

        this.transform.localScale = target;
    }
}
