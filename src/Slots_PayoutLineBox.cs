/*
 * One row of a slot machine payout table. InitFromData fills three fruit images, a payout-type
 * image and the scaled amount, and hides the flash overlay. GotWin then plays a flash-and-bounce
 * animation with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class Slots_PayoutLineBox : MonoBehaviour {
    [SerializeField] public Image[] questionMarkImages;
    [SerializeField] public Image[] fruitImages;
    [SerializeField] public Image payoutImage;
    [SerializeField] public Image flashOverlay;
    [SerializeField] public TextMeshProUGUI payoutAmt;

    // methods

    public void InitFromData( int multiplier, Sprite[] fruitSprites, Sprite[] payoutSprites, SlotMachinePayout data ) {
        // fruitIndices needs three entries that index into fruitSprites, and data.type must be a
        // valid index into payoutSprites.
        this.fruitImages[0].sprite = fruitSprites[data.fruitIndices[0]];
        this.fruitImages[1].sprite = fruitSprites[data.fruitIndices[1]];
        this.fruitImages[2].sprite = fruitSprites[data.fruitIndices[2]];
        this.payoutImage.sprite = payoutSprites[data.type];

        // Example: a base amount of 50 with a multiplier of 3 shows "150".
        int amt = data.amt * multiplier;
        this.payoutAmt.text = amt.ToString();

        // The loop runs over fruitImages but indexes questionMarkImages, so questionMarkImages
        // needs at least as many entries. All question marks are shown or hidden together by
        // payPerItem.
        for ( int i = 0; i < this.fruitImages.Length; i++ ) {
            this.questionMarkImages[i].enabled = data.payPerItem;
        }

        // A zero-duration fade makes the overlay fully transparent at once.
        this.flashOverlay.DOFade( 0, 0 );
    }

    public void GotWin() {
        // The two sequences run side by side for one second each: the overlay fades in and out,
        // while the box scales to 1.1 and then back to a uniform 1 rather than to its earlier
        // scale.
        var flashSeq = DOTween.Sequence();
        var bounceSeq = DOTween.Sequence();

        flashSeq.Append( this.flashOverlay.DOFade( 1, 0.5f ) );
        flashSeq.Append( this.flashOverlay.DOFade( 0, 0.5f ) );

        bounceSeq.Append( this.transform.DOScale( 1.1f, 0.5f ) );
        bounceSeq.Append( this.transform.DOScale( 1, 0.5f ) );
    }
}
