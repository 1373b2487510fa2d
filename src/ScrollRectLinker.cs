/*
 * Makes this object's ScrollRect follow another one horizontally: each change in the controlling
 * rect's position is copied to this rect's x, while its own y is kept.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( ScrollRect ) )]
public class ScrollRectLinker : MonoBehaviour {

    [SerializeField] private ScrollRect controllingScrollRect;
    private ScrollRect scrollRect;
    public bool clamp = true;

    /// <summary>
    /// The listener is added here and removed in OnDestroy, so a destroyed linker is no longer
    /// called. A controlling rect assigned after Awake is never linked.
    /// </summary>
    void Awake() {
        this.scrollRect = this.GetComponent<ScrollRect>();

        if ( this.controllingScrollRect != null ) {
            this.controllingScrollRect.onValueChanged.AddListener( this.MirrorPos );
        }
    }

    void OnDestroy() {
        if ( this.controllingScrollRect != null ) {
            this.controllingScrollRect.onValueChanged.RemoveListener( this.MirrorPos );
        }
    }

    void MirrorPos( Vector2 scrollPos ) {
        if ( this.clamp ) {
            // Clamp01 keeps the copied x within 0 to 1 when the controlling rect overshoots. For
            // example, -0.2 becomes 0.
            this.scrollRect.normalizedPosition = new Vector2( Mathf.Clamp01( scrollPos.x ), this.scrollRect.normalizedPosition.y );
        }
        else {
            this.scrollRect.normalizedPosition = new Vector2( scrollPos.x, this.scrollRect.normalizedPosition.y );
        }
    }
}
