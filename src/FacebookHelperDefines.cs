/*
 * Holds the compile-time constants for Facebook: the app ID, the gift object ID used by SendGift,
 * and the link targets read by FacebookHelper.
 */
using UnityEngine;

public class FacebookHelperDefines
{
	public const string appID = "YOUR_FACEBOOK_APP_ID";
	public const string giftID =  "1261820763871537";
	public const string facebookLikeURL = "https://www.facebook.com/blitzbingo/";
	public const string pictureLinkShareBase = "http://www.game-studio.example/BlitzBingoWorld/PictureLinkShares1";
	public const string inviteFriendsAppLink = "https://fb.me/1675810469388041";
	const string inviteFriendsAppLink_underground = "https://fb.me/919014481580706";
}
