/*
 * Places friends' profile pictures along the level-select progress line. Start clears the
 * persistent score list's placed flags. Each frame, Update creates a marker for every score whose
 * picture has loaded but has not been placed, and puts it at that score's point on the line. The
 * current user's marker is moved every frame to follow GameVars.bingo.xp.
 */
using UnityEngine;

/// <summary>
/// A prefab component holding the picture and name fields that the handler fills in.
/// </summary>
public class FBFriendProgressImage : MonoBehaviour
{
    [SerializeField]
    public UnityEngine.UI.RawImage faceImage;
    [SerializeField]
    public TMPro.TextMeshProUGUI nameText;

}

public class LevelSelectFriendImageHandler : MonoBehaviour
{
    [SerializeField]
    FBFriendProgressImage progressImagePrefab;
    [SerializeField]
    GameObject generatedImageHolderGO;
    [SerializeField]
    Pop_LevelSelect controller;


    /// <summary>
    /// Remembers the marker created for the current Facebook user so it can be moved every frame.
    /// </summary>
    FBFriendProgressImage playerImage;


    void Start()
    {
     
        // Pop_UserScores outlives scene loads, so its entries may still be flagged as placed from
        // an earlier visit. Clearing the flags lets this scene recreate their markers.
        Pop_UserScores uss = Pop_UserScores.Inst();
        uss.InitForAddingToScene();
    }


	void Update()
    {
        Pop_UserScores uss = Pop_UserScores.Inst();
        foreach(Pop_UserScore us in uss.scoreList)
        {
            // The hasBeenUsedInScene flag stops a second marker being created for an entry.
            // Entries whose picture is still loading are picked up on a later frame.
            if (us.hasLoadedImage && !us.hasBeenUsedInScene)
            {
                FBFriendProgressImage i = GameObject.Instantiate(progressImagePrefab);


                if (FacebookHelper.Inst().IsCurrentUserID(us.userID))
                {
                    playerImage = i;
                }

                i.faceImage.texture = us.texture;
                i.nameText.text = us.userName;
                us.hasBeenUsedInScene = true;

                SetPosition(i, us.score);
            }
        }

        if (playerImage != null)
        {
            int amt = GameVars.bingo.xp;
            // The player's marker follows the live xp value rather than the posted score.
            SetPosition(playerImage, amt);

        }



	}

     /// <summary>
     /// Asks the controller for a local position and the transform it belongs to, then reparents
     /// the marker before setting its scale and local position. The order matters so the position
     /// is applied in that transform's space.
     /// </summary>
     void SetPosition(FBFriendProgressImage i, int amt)
    {
        Transform t = null;
        Vector2  pos = controller.GetPositionOnLine(amt, out t);

           i.transform.SetParent(t);
       i.transform.localScale = Vector3.one;
        i.transform.localPosition = pos;
    }
}
