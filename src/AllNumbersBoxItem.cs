/*
 * Shows one number cell: its number sprite, a background tint chosen by column, and a daub mark
 * that stays hidden until SetChecked.
 */
using UnityEngine;

public class AllNumbersBoxItem : MonoBehaviour 
{
    [SerializeField, AdvancedInspector.Group("Links")]
    Pop_Buyables buyablesDatabase;

    [SerializeField, AdvancedInspector.Group("Links")]
    SpriteRenderer numberSpriteRenderer;

    [SerializeField, AdvancedInspector.Group("Links")]
    SpriteRenderer checkSpriteRenderer;

    [SerializeField, AdvancedInspector.Group("Links")]
    SpriteRenderer backSpriteRenderer;

    int numberIndex;
    int numberDisplay;

    public void InitFromController(int _numberIndex, int _columnIndex)
    {
        this.numberIndex = _numberIndex;
        // numberDisplay is one more than the index, so index 0 shows as 1, while the sprite
        // lookups use the zero-based index.
        this.numberDisplay = _numberIndex + 1;
        this.numberSpriteRenderer.sprite =
            GlobalDatabase.GetAsset().bingoGlobalDatabase.GetBallTextSprite(this.numberIndex);
        this.checkSpriteRenderer.enabled = false;

        checkSpriteRenderer.sprite = buyablesDatabase.GetSelectedDaub().gameSprite;
        // The tint array is indexed by column, so it needs an entry for every grid column.
        backSpriteRenderer.color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[_columnIndex];
    }
    
    public void SetChecked()
    {
        this.checkSpriteRenderer.enabled = true;
    }
}
