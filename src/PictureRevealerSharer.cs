/*
 * Overlay shown after a picture is unlocked. InitFromController must run first: it hides the
 * overlay and wires both buttons. InitPicture then loads the picture's jpeg from the current
 * zone's level info, sets the unlock caption and shows the overlay. Back hides the overlay again,
 * and share passes the zone and picture index to FacebookHelper.
 */
using AdvancedInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PictureRevealerSharer : MonoBehaviour
{
    [SerializeField]
    [Group("ShareOverlay")]
    private RawImage pictureImage;
    [SerializeField]
    [Group("ShareOverlay")]
    private Button buttonFacebookShare;
    [Group("ShareOverlay")]
    [SerializeField]
    private TextMeshProUGUI shareOverlayText;
    [SerializeField]
    [Group("ShareOverlay")]
    private Button shareOverlayBackButton;






    /// <summary>
    /// Picture index within the current zone; InitPicture sets it and the share button reads it.
    /// </summary>
    int facebookRevealPic;

    public void InitFromController()
    {
        gameObject.SetActive(false);

        UIHelper.AddButton(buttonFacebookShare, FacebookShareClicked);
        UIHelper.AddButton(shareOverlayBackButton, BackClicked);

        // On this SKU the share button stays hidden.
        if (SKUHelper.isAmazonUnderground())
        {
            buttonFacebookShare.gameObject.SetActive(false);
        }
    }



    public void InitPicture(int picIndex)
    {
        facebookRevealPic = picIndex;

        gameObject.SetActive(true);

        string path = @"Bingo_images/" + GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex].fileNames[picIndex];

        // The texture is assigned in the callback whenever LoadJpeg delivers it.
        ImageLoader.Inst().LoadJpeg(path, (Texture2D t) => { pictureImage.texture = t; });

        string imageName = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex].imageNames[picIndex];


        // An empty name falls back to a generic caption.
        if (imageName != string.Empty)
        {
            shareOverlayText.text = "Whoo, you unlocked " + imageName;
        }
        else
        {
            shareOverlayText.text = "Whoo, you unlocked an image";
        }
    }



    void BackClicked(GameObject go)
	{
		gameObject.SetActive (false);
	}

	void FacebookShareClicked(GameObject go){
	

		int zone = GameVars.bingo.zoneIndex;
		int image = facebookRevealPic;  

		string baseLink = "https://bingo-share.example/";
		string subLink = "LinkShares";
		string nextPage = baseLink+subLink;
		// The link built from the zone and image is only logged; for zone 2 and image 5 it ends in
		// PictureLinkShare2_5.html. The share call itself receives only the two indices.
		string result = nextPage+"/PictureLinkShare"+zone.ToString() + "_"+image.ToString()+".html";

		Debug.Log("FeedShare_UnlockedImage: "+result);

		FacebookHelper.Inst ().FeedShare_UnlockedImage (GameVars.bingo.zoneIndex, facebookRevealPic);
	}

    void UpdateFacebookButtonAfterPictureReveal(int index)
    {
		// Only indices 0 to 2 keep the share button visible; any other index hides it.
		if (index < 0 || index >2) {

			buttonFacebookShare.gameObject.SetActive(false);
			return;
		} 

        facebookRevealPic = index;
        buttonFacebookShare.gameObject.SetActive(true);
    }
}
