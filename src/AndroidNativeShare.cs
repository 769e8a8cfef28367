/*
 * Opens the Android share sheet for text or a PNG image by building an ACTION_SEND intent through
 * Unity's Java bridge. ShareText and ShareImage forward to the matching Android routine, and each
 * routine sets the intent's type and extras, wraps it in a chooser titled "Share your high score"
 * and starts it from Unity's current activity. In the editor no intent is built, so the calls show
 * nothing, except that the texture overload still writes its file.
 */
using UnityEngine;

public class AndroidNativeShare : MonoBehaviour
{
    public static void ShareText(string shareSubject, string shareMessage)
    {
        ShareTextInAnroid(shareSubject, shareMessage);
    }
    public static void ShareImage(string shareSubject, string shareMessage, Texture2D texture)
    {
        ShareImageInAnroid(shareSubject, shareMessage, texture);
    }
    /// <summary>
    /// Shares an image that already exists at texturePath; nothing is written to disk here.
    /// </summary>
    public static void ShareImage(string shareSubject, string shareMessage, string texturePath)
    {
        ShareImageInAnroid(shareSubject, shareMessage, texturePath);
    }
    #region AndroidShares
    public static void ShareTextInAnroid(string shareSubject, string shareMessage)
    {
        if (!Application.isEditor)
        {
            // Constant names such as ACTION_SEND and EXTRA_TEXT are read from the Intent class at
            // run time rather than spelled as literals.
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            // Intent setters return the intent itself, which is why the AndroidJavaObject return
            // type is requested and then discarded.
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareSubject);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMessage);

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // UnityPlayer.currentActivity is the Android activity hosting the player;
            // startActivity has to be called on it to launch the chooser.
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // createChooser makes the system picker appear with this title instead of going
            // straight to a remembered default app.
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your high score");
            currentActivity.Call("startActivity", chooser);
        }
    }
    public static void ShareImageInAnroid(string shareSubject, string shareMessage, Texture2D texture)
    {
        // The file name is fixed, so each texture share overwrites the previous screenshot in
        // persistentDataPath.
        string path = Application.persistentDataPath + "/shareScreenshot.png";
        // Saving happens before the editor check, so the PNG is written even in the editor;
        // EncodeToPNG needs a readable texture.
        SaveTextureToFile(texture, path);
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareSubject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMessage);
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your high score");
            currentActivity.Call("startActivity", chooser);
        }
    }
    public static void ShareImageInAnroid(string shareSubject, string shareMessage, string texturePath)
    {
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + texturePath);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareSubject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMessage);
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your high score");
            currentActivity.Call("startActivity", chooser);
        }
    }
    /// <summary>
    /// Overwrites fileName with the texture's PNG bytes; IO failures such as a missing directory
    /// surface as exceptions from WriteAllBytes.
    /// </summary>
    static void SaveTextureToFile(Texture2D texture, string fileName)
    {
        System.IO.File.WriteAllBytes(fileName, texture.EncodeToPNG());
    }
    #endregion
}
