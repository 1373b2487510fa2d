/*
 * Writes one share page per level picture: a small HTML file in filePath that points at a matching
 * image name. The level count comes from GlobalDatabase's levelInfo, and the number of pictures
 * per level comes from numImagesPerLevel. GetFileName builds the image names that the pages use.
 * SaveImagesCR loads each level picture in turn, shows it on spriteRenderer, renders cam into an
 * offscreen texture and passes that texture to SaveRT. The methods are marked with
 * AdvancedInspector's Inspect attribute so they can be run from the inspector.
 */
using UnityEngine;
using System.Collections;

public class SCENE_ExportPictureImages : MonoBehaviour {

    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Camera cam;

    /// <summary>
    /// The folder that receives the HTML files, and that image paths are prefixed with when
    /// GetFileName adds a base path.
    /// </summary>
    [SerializeField] private string filePath;
    [SerializeField] private string htmlBaseName;
    [SerializeField] private string imageBaseName;
    [SerializeField] private ImageCreationSettings imageSettings;
    [SerializeField] private int numImagesPerLevel;

    [AdvancedInspector.Inspect]
    private void SaveHtmls() {
        // The loop writes one file per level and picture. Example: htmlBaseName "share", level 2,
        // picture 1 gives "share2_1.html"; 3 levels with 2 pictures each give 6 files.
        for ( int levelIndex = 0; levelIndex < GlobalDatabase.GetAsset().levelInfo.Count; levelIndex++ ) {
            for ( int picIndex = 0; picIndex < this.numImagesPerLevel; picIndex++ ) {
                string fileName = htmlBaseName + levelIndex + "_" + picIndex + ".html";
                // No base path is added, so the page names the image by its bare file name, which
                // CreateHtml joins to its hosted folder.
                string imageName = GetFileName( imageSettings, levelIndex, picIndex, false );
                Debug.Log( imageName );
                string htmlText = CreateHtml( levelIndex, picIndex, fileName, imageName );

                string fullPath = filePath + "/" + fileName;
                // File.WriteAllText overwrites an existing file and throws if the folder does not
                // exist.
                System.IO.File.WriteAllText( fullPath, htmlText );
            }
        }
    }

    /// <summary>
    /// Builds a page of Open Graph meta tags, so link previews show the title, description and
    /// image, followed by a zero-delay refresh that sends visitors on to the store page. og:url and
    /// og:image join the hosted folder with fileName and imageName, so the uploaded files must sit
    /// in that folder under exactly those names.
    /// </summary>
    string CreateHtml( int index, int picIndex, string fileName, string imageName ) {
        string s = string.Empty;
        string eol = "\n";

        string basePath = "https://share-host.example/";

        string folderSuffix = "LinkShares";
        string totalFolder = basePath + folderSuffix;

        s += "<html>" + eol;
        s += "\t<head>" + eol;
        s += "\t\t<meta property='fb:app_id'      content='" + FacebookHelper.GetAppID() + "'/> " + eol;
        s += "\t\t<meta property='og:type'        content='website' />" + eol;
        s += "\t\t<meta property='og:url'         content='" + totalFolder + "/" + fileName + "' />" + eol;
        s += "\t\t<meta property='og:title'       content='I unlocked a new picture in Bingo Dash World' />" + eol;
        s += "\t\t<meta property='og:description' content='Can you beat my progress?' />" + eol;
        s += "\t\t<meta property='og:image'       content='" + totalFolder + "/" + imageName + "' />" + eol;

        s += "\t\t<meta http-equiv='refresh' content=\"0; URL='https://play.google.com/store/apps/details?id=com.example.app'\" />" + eol;
        s += "\t</head>" + eol;
        s += "</html>" + eol;
        return s;
    }


    [AdvancedInspector.Inspect]
    private void SaveImages() {
    }

    IEnumerator SaveImagesCR() {

        // One render texture, sized from imageSettings with a 32-bit depth buffer, is reused for
        // every picture and destroyed after the loop.
        RenderTexture rt = new RenderTexture( this.imageSettings.width, this.imageSettings.height, 32 );

        for ( int index = 0; index < GlobalDatabase.GetAsset().levelInfo.Count; index++ ) {
            for ( int picIndex = 0; picIndex < this.numImagesPerLevel; picIndex++ ) {

                // Each level's fileNames list must hold at least numImagesPerLevel entries, or
                // this indexing throws.
                string fileName = "Bingo_images/" + GlobalDatabase.GetAsset().levelInfo[index].fileNames[picIndex];

                string totalPath = ImageLoader.GetFullPath( fileName, ".jpg" );
                WWW www = new WWW( totalPath );

                // Yielding the WWW suspends the coroutine until the download finishes, so the
                // texture below is complete.
                yield return www;

                Debug.Log( fileName + "\n" + totalPath + " \n " + www.error );

                {
                    Texture2D texture = www.texture;
                    // Clamp stops pixels from the opposite edge bleeding in when the sprite's
                    // borders are sampled.
                    texture.wrapMode = TextureWrapMode.Clamp;

                    // The pivot at (0.5, 0.5) centres the sprite on the renderer's transform, so
                    // the camera frames every picture the same way.
                    Sprite mySprite = Sprite.Create( texture, new Rect( 0, 0, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
                    spriteRenderer.sprite = mySprite;
                }

                cam.targetTexture = rt;
                // Render draws immediately into rt, so the texture holds this picture before
                // SaveRT reads it.
                cam.Render();

                this.SaveRT( rt, this.imageSettings, index, picIndex );
                Debug.Log( "Saving " + picIndex );

                www.Dispose();
            }
        }
        // The camera's target is cleared before rt is destroyed, so the camera draws to the screen
        // again and no longer refers to a destroyed texture.
        cam.targetTexture = null;
        Destroy( rt );
        yield break;
    }

    void SaveRT( RenderTexture rt, ImageCreationSettings settings, int index, int picIndex ) {
    }

    /// <summary>
    /// Example: imageBaseName "pic", index 3, picIndex 0 and JPEG give "pic3_0.jpg" without a base
    /// path, or filePath + "/pic3_0.jpg" with one. Formats other than JPEG and PNG get no
    /// extension.
    /// </summary>
    string GetFileName( ImageCreationSettings settings, int index, int picIndex, bool addBasePath = true ) {
        string fileName = this.filePath + "/" + imageBaseName + index + "_" + picIndex;
        if ( addBasePath == false ) {
            fileName = imageBaseName + index + "_" + picIndex;
        }

        if ( settings.fileFormat == ImageCreationSettings.FileFormat.JPEG ) {
            fileName += ".jpg";
        }

        if ( settings.fileFormat == ImageCreationSettings.FileFormat.PNG ) {
            fileName += ".png";
        }

        return fileName;
    }

    void Start() {

    }

    void Update() {

    }
}
