/*
 * Handles screenshots and Android sharing. A capture first picks an unused file name in the
 * persistent data folder, asks Unity to write the screenshot and waits until the file appears.
 * Loading then reads that file into a reused texture and exposes it as ShotSprite, and sharing
 * waits for the same path before opening an Android chooser with the image and share text.
 * Separately, the bundled marker files are copied out of the app package when missing and sent
 * through a mail-only chooser. Capture, load and share all use _screenshotPath, so a capture must
 * run before the other two.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Analytics;
using DG.Tweening;
using UnityEngine.Events;

public class ShareManager : MonoBehaviour
{
    /// <summary>
    /// Grows on every name lookup and is never reset, so numbering keeps rising within a session.
    /// </summary>
    private int _screenshotCount;
    private string _screenshotName;
    private string _screenshotPath;
    private Texture2D _loadTexture2D;

    private string _emailSubject = "Check out Northwind Journal's new augmented reality experiences!";

    private string _emailBody =
        "Check this out! To see NWJ's new augmented reality experiences, download the free NWJ Augmented Reality app from the App Store (iOS) or Google Play (Android). Use it to launch AR experiences from the November–December 2017 NWJ article “Why Every Organization Needs an Augmented Reality Strategy,” by Jane Doe and John Roe. You can find the issue on newsstands or download the article from northwind-journal.example. You can also download a copy directly from the app.";

    private string _shareTitle = "Check out Northwind Journal's new augmented reality experiences!";

    private string _shareText =
        "Check this out! To see NWJ's new augmented reality experiences, download the free NWJ Augmented Reality app from the App Store (iOS) or Google Play (Android). Use it to launch AR experiences from the November–December 2017 NWJ article “Why Every Organization Needs an Augmented Reality Strategy,” by Jane Doe and John Roe. You can find the issue on newsstands or download the article from northwind-journal.example. You can also download a copy directly from the app.";

    /// <summary>
    /// Names of files bundled in the app's assets; each is copied to the persistent data folder
    /// under the same name before mailing.
    /// </summary>
    private string[] _markerNames =
    {
        "NWJ_NovDec17_Doe_AR_HQ.pdf",
    };

    private string _screenshotDefaultName = "NWJ_AR_App";
    private string _screenshotExtension = ".png";

    public Sprite ShotSprite { get; private set; }


    private void Awake()
    {
        // Sized to the screen once and reused by every load; LoadImage resizes it to the decoded
        // image.
        _loadTexture2D = new Texture2D(Screen.width, Screen.height);
    }

    public void ShareScreenshot()
    {
        StartCoroutine(ShareScreenshotCoroutine());
    }

    /// <summary>
    /// Returning the Coroutine lets a caller yield on it and continue only once the file exists.
    /// </summary>
    public Coroutine CapturePhotoCor()
    {
        GetScreenshotName();
        _screenshotPath = Application.persistentDataPath + "/" + _screenshotName;

        return StartCoroutine(CaptureScreenshot(_screenshotName, _screenshotPath));
    }

    public Coroutine LoadScreenshotCor()
    {
        return StartCoroutine(LoadScreenshot());
    }

    public void TakeSnapshot()
    {
        GetScreenshotName();
        _screenshotPath = Application.persistentDataPath + "/" + _screenshotName;

        // Sets the same path as the capture coroutine, but nothing waits for the file to appear.
        Application.CaptureScreenshot(_screenshotName);
    }

    public void SendMarkersViaEmail()
    {
        var markerPaths = new string[_markerNames.Length];
        for (var i = 0; i < markerPaths.Length; i++)
        {
            // A path is built for every marker even if its copy fails; the mail method skips any
            // file that does not exist.
            markerPaths[i] = Application.persistentDataPath + "/" + _markerNames[i];

            if (!File.Exists(markerPaths[i]))
            {
                Debug.Log("File didn't exist. ReWriting.");

                // On Android the assets live inside the package, so they are read through a jar
                // URL instead of the File APIs.
                var markerFileLoader = new WWW("jar:file://" + Application.dataPath + "!/assets/" + _markerNames[i]);

                var startTime = Time.realtimeSinceStartup;
                // The busy-wait blocks the main thread for at most one second; if the load has not
                // finished by then or failed, nothing is written, so the next send reads it again.
                var timeout = startTime + 1;

                while (!markerFileLoader.isDone && Time.realtimeSinceStartup < timeout)
                {
                }

                if (markerFileLoader.isDone && string.IsNullOrEmpty(markerFileLoader.error))
                {
                    File.WriteAllBytes(markerPaths[i], markerFileLoader.bytes);
                }
            }
        }

        SendMailWithAttachmentAndroid(_emailSubject, _emailBody, markerPaths);
    }

    private IEnumerator ShareScreenshotCoroutine()
    {
        // Polls once per frame until the capture has written the file.
        while (!File.Exists(_screenshotPath))
        {
            yield return null;
        }

        // The share title is passed as both the subject and the title.
        ShareImageAndroid(_screenshotPath, _shareTitle, _shareTitle, _shareText);
    }

    private void GetScreenshotName()
    {
        // Example: with the default .png and default-2.png already on disk, the counter moves from
        // 0 to 1, 2 and 3, and the name ends as default-3.png; the first call on an empty folder
        // yields the default name with no suffix.
        do
        {
            var name = _screenshotDefaultName;
            _screenshotCount++;

            if (_screenshotCount > 1)
            {
                name += "-" + _screenshotCount;
            }

            _screenshotName = name + _screenshotExtension;
        } while (File.Exists(Application.persistentDataPath + "/" + _screenshotName));
    }

    private IEnumerator CaptureScreenshot(string screenshotName, string screenshotPath)
    {
        Application.CaptureScreenshot(screenshotName);

        // The extra frames after the file appears give the write more time before the caller reads
        // it.
        while (!File.Exists(screenshotPath))
        {
            yield return null;
        }

        yield return null;
        yield return null;
        yield return null;
    }

    private IEnumerator LoadScreenshot()
    {
        byte[] textureBytes = null;
        // Makes up to 15 attempts, 0.1 s apart. A decoded width under 100 is treated as an
        // incomplete file and read again; after the last attempt, the sprite is made from whatever
        // loaded.
        for (var i = 1; i < 16; i++)
        {
            textureBytes = File.ReadAllBytes(_screenshotPath);

            _loadTexture2D.LoadImage(textureBytes);

            if (_loadTexture2D.width < 100)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                break;
            }
        }

        // Covers the whole texture with a centered pivot.
        ShotSprite = Sprite.Create(_loadTexture2D, new Rect(0, 0, _loadTexture2D.width, _loadTexture2D.height),
            new Vector2(0.5f, 0.5f));

        yield return null;
        yield return null;
    }

    /// <summary>
    /// Attaches a file only for each path that exists on the device.
    /// </summary>
    private static void SendMailWithAttachmentAndroid(string subject, string text, string[] attachmentPaths)
    {
        // The using blocks dispose these Java references once the activity has been started.
        using (var intentClass = new AndroidJavaClass("android.content.Intent"))
        {
            using (var intent = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_SEND")))
            {
                // ACTION_SEND carries the attachments; its selector, ACTION_SENDTO with a mailto: URI,
                // limits the chooser to mail apps.
                intent.Call<AndroidJavaObject>("setType", "message/rfc822");

                var uriClass = new AndroidJavaClass("android.net.Uri");
                var uri = uriClass.CallStatic<AndroidJavaObject>("parse", "mailto:");

                // The selector intent carries only the mailto URI; the subject, text and files go
                // on the outer intent.
                intent.Call("setSelector", new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_SENDTO"), uri));
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

                for (var i = 0; i < attachmentPaths.Length; i++)
                {
                    var fileObject = new AndroidJavaObject("java.io.File", attachmentPaths[i]);
                    var uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
                    var exists = fileObject.Call<bool>("exists");

                    Debug.Log("File exist : " + exists);

                    if (exists)
                    {
                        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
                    }
                }

                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        // The chooser lets the user pick among matching apps each time instead of
                        // a default app.
                        var chooserIntent = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, "Send mail");

                        currentActivity.Call("startActivity", chooserIntent);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Public and static, so it can share any image path. It works like the mail method but uses an
    /// image type and no app filter, and it shares without an attachment when the file is missing.
    /// </summary>
    public static void ShareImageAndroid(string imagePath, string subject, string title, string message)
    {
        var intentClass = new AndroidJavaClass("android.content.Intent");
        var intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

        var uriClass = new AndroidJavaClass("android.net.Uri");
        // fromFile gives a file URI for the path; the exists check then decides whether that URI
        // is attached.
        var fileObject = new AndroidJavaObject("java.io.File", imagePath);
        var uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

        var exists = fileObject.Call<bool>("exists");

        Debug.Log("File exist : " + exists);

        if (exists)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }

        var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");

        unityActivity.Call("startActivity", chooser);
    }
}
