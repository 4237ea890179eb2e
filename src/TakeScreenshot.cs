/*
 * Captures the screen to a PNG after closing the shop panel and, on a device, offers the file to
 * other apps through an Android share intent. shareScreenshot starts the capture coroutine only
 * while isProcessing shows no capture pending.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
    [Header("Managers")]
    public ShopManager SM;

    bool isProcessing;

    public float startX;
    public float startY;
    public int valueX;
    public int valueY;

    public void shareScreenshot()
    {
        if (!isProcessing)
            StartCoroutine(captureScreenshot());
    }

    public IEnumerator captureScreenshot()
    {
        isProcessing = true;

        SM.CloseShopPanelMethod();
        // The one second wait lets the shop panel close before capture. WaitForEndOfFrame then
        // makes ReadPixels read the finished frame.
        yield return new WaitForSeconds(1.0f);

        yield return new WaitForEndOfFrame();

        // The rest runs within this frame, so the flag is cleared here: a failed write or Android
        // call must not block every later share.
        isProcessing = false;

        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height);
        screenTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        byte[] dataToSave = screenTexture.EncodeToPNG();
        // The texture is only needed for encoding, so it is destroyed right after to free its
        // memory.
        Destroy(screenTexture);

        // The file is named by local time down to the second and saved in the app's persistent
        // data folder.
        string destination = System.IO.Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        System.IO.File.WriteAllBytes(destination, dataToSave);

        // The Android calls are skipped in the editor, where the file is still written.
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), string.Empty);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), string.Empty);

            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("startActivity", intentObject);
        }
    }
}
