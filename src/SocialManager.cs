/*
 * Shares a text message on Android through the Prime31 Facebook and Twitter plugins, with a JPEG
 * capture of the current screen when one can be taken. One persistent instance subscribes to the
 * plugin callbacks in Awake. OnDestroy logs out of both services and removes those subscriptions.
 * LaunchFacebook or LaunchTwitter stores the pending text in one static field and clears the
 * other, then either starts a login or goes straight to a confirmation alert; the login callbacks
 * lead back to that alert once the session is ready. Button clicks from the alert for both
 * networks arrive in EvTwitterAccepted, which posts to whichever network has pending text.
 */
using System;
using System.IO;
using UnityEngine;
using Prime31;


public enum EditorPlatform { iOS, Android }

public class SocialManager : MonoBehaviour
{
    public string[] facebookPermissions;
    public string facebookLink;
    public string facebookLinkFree;
   
    /// <summary>
    /// Put on a new line after the wall text for image posts, and passed as the link for text-only
    /// Facebook posts.
    /// </summary>
    public string facebookAndroidLink;
    /// <summary>
    /// Image link used only for text-only Facebook posts, when no screenshot file was written.
    /// </summary>
    public string facebookLinkToImage;
    public string facebookLoginMessageId;
    public string twitterAppLink;
    public string twitterAppLinkFree;

    /// <summary>
    /// EvTwitterAccepted overwrites this before every tweet, so a value set in the inspector never
    /// reaches the tweet.
    /// </summary>
    public string twitterAndroidAppLink;
    public string twitterLoginMessageId;
    /// <summary>
    /// JPEG bytes of the last capture. A capture off a local network sets this to null; on Low or
    /// VeryLow quality it keeps whatever was stored before.
    /// </summary>
    private byte[] imageData;
    /// <summary>
    /// FacebookSendMessage clears this before capturing, so a non-empty value there means that
    /// capture wrote a file; EvTwitterAccepted uses it to choose between an image post and a link
    /// post.
    /// </summary>
    private string pathToScreenshot;

    public string giftLink;

    /// <summary>
    /// Pending texts. Each launch method fills one and empties the other, and EvTwitterAccepted
    /// uses which one is non-empty to pick the network.
    /// </summary>
    static string m_strTextToTwit = string.Empty;
    static string m_strTextToWall = string.Empty;

    #region delegates

    /// <summary>
    /// Raised just before a confirmed tweet is posted.
    /// </summary>
    public static Action EventFacebookMessageSent;
    public static Action EventTwitterMessageSent;

    #endregion

    public static SocialManager singleton;
    /// <summary>
    /// The first instance becomes the singleton, survives scene loads and subscribes once; any
    /// later copy destroys itself, so the handlers are never registered twice.
    /// </summary>
    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);

            m_strTextToTwit = string.Empty;
            m_strTextToWall = string.Empty;

			// Register for the relevant callbacks
			FacebookManager.dialogCompletedWithUrlEvent += EvANDROID_FacebookSucceededEvent;
			FacebookManager.dialogFailedEvent += EvFacebookFailedEvent;
			FacebookManager.preLoginSucceededEvent += EvANDROID_FacebookPreLoginSucceeded;
			FacebookManager.sessionOpenedEvent += EvANDROID_FacebookSessionOpened;
			FacebookManager.loginFailedEvent += EvANDROID_FacebookLoginFailed;
			FacebookManager.reauthorizationSucceededEvent += EvANDROID_FacebookReauthorizationSucceeded;
			FacebookManager.graphRequestCompletedEvent += EvANDROID_FacebookGraphRequestCompleted;
			FacebookManager.graphRequestFailedEvent += EvANDROID_FacebookGraphRequestFailed;
			FacebookManager.reauthorizationFailedEvent += EvANDROID_FacebookReauthorizationFailed;
			// Android Twitter Plugin - Prime31
			TwitterManager.loginSucceededEvent += EvAndroid_TwitterLogged;
			TwitterManager.loginFailedEvent += EvAndroid_TwitterLoginFailed;
			TwitterManager.requestDidFinishEvent += EvAndroid_TwitterSucceededEvent;
			TwitterManager.requestDidFailEvent += EvTwitterFailedEvent;
			EtceteraAndroidManager.alertButtonClickedEvent += EvTwitterAccepted;

			// Twitter must be initialised before isLoggedIn or showLoginDialog are used.
			TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
						
			FacebookAndroid.init(true/*enableLogging*/);
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }
    void OnDestroy()
    {
        // Only the singleton subscribed in Awake, so only it ends the open sessions and
        // unsubscribes.
        if (singleton == this)
        {
			if( TwitterAndroid.isLoggedIn())
			{
				TwitterAndroid.logout();
			}
			if (FacebookAndroid.isSessionValid())
			{
				FacebookAndroid.logout();
			}
			// Remove listeners
			FacebookManager.dialogCompletedWithUrlEvent -= EvANDROID_FacebookSucceededEvent;
			FacebookManager.dialogFailedEvent -= EvFacebookFailedEvent;
			FacebookManager.preLoginSucceededEvent -= EvANDROID_FacebookPreLoginSucceeded;
			FacebookManager.sessionOpenedEvent -= EvANDROID_FacebookSessionOpened;
			FacebookManager.loginFailedEvent -= EvANDROID_FacebookLoginFailed;
			FacebookManager.reauthorizationSucceededEvent -= EvANDROID_FacebookReauthorizationSucceeded;
			FacebookManager.graphRequestCompletedEvent -= EvANDROID_FacebookGraphRequestCompleted;
			FacebookManager.graphRequestFailedEvent -= EvANDROID_FacebookGraphRequestFailed;
			FacebookManager.reauthorizationFailedEvent -= EvANDROID_FacebookReauthorizationFailed;
			// Android Twitter Plugin - Prime31
			TwitterManager.loginSucceededEvent -= EvAndroid_TwitterLogged;
			TwitterManager.loginFailedEvent -= EvAndroid_TwitterLoginFailed;
			TwitterManager.requestDidFinishEvent -= EvAndroid_TwitterSucceededEvent;
			TwitterManager.requestDidFailEvent -= EvTwitterFailedEvent;
			EtceteraAndroidManager.alertButtonClickedEvent -= EvTwitterAccepted;
        }
    }


    void Start()
    {
    
    }

    #region Facebook
    /// <summary>
    /// Launch Facebook
    /// </summary>    
    public void LaunchFacebook(string strTextToWall)
    {

        m_strTextToWall = strTextToWall;
        // Emptying the tweet text makes the shared confirmation handler treat the next confirm as
        // a Facebook post.
        m_strTextToTwit = string.Empty;

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // With no valid session, login uses an empty read-permission list; the pre-login
            // callback then asks for publish permission, and success there calls
            // FacebookSendMessage.
            if (!FacebookAndroid.isSessionValid())
                FacebookAndroid.loginWithReadPermissions(new string[0]);
            else
                FacebookSendMessage();
        }
        else
            EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_002"), true);
    }

    /// <summary>
    /// Captures the screen, then shows the confirm/cancel alert; its clicks are handled by
    /// EvTwitterAccepted. Does nothing when no wall text is pending.
    /// </summary>
    void FacebookSendMessage()
    {
        if (m_strTextToWall != string.Empty)
        {
            pathToScreenshot = string.Empty;
            CaptureScreenshot();

            string strTitle = LocalizationManager.singleton.GetText("ID_SYS_024");
            EtceteraAndroid.showAlert(strTitle, m_strTextToWall, LocalizationManager.singleton.GetText("ID_SYS_030"), LocalizationManager.singleton.GetText("ID_SYS_020"));
        }
    }

    /// <summary>
    /// Completion callback for both Facebook post calls; the result is ignored.
    /// </summary>
    void completionHandler(string param1, object param2)
    {
    }

	void EvANDROID_FacebookSucceededEvent (string url)
	{
        // Runs on every completed Facebook dialog; the url is not examined.
        GameSettings.instance.AddTwitterCans();    
    }

	void EvANDROID_FacebookSessionOpened ()
	{
	}
	
	void EvANDROID_FacebookPreLoginSucceeded ()
	{
		if( m_strTextToWall != string.Empty )
		{
            // Publishing needs the publish_stream permission with an Everyone audience, requested
            // only while wall text is pending.
            FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_stream" }, FacebookSessionDefaultAudience.Everyone);
		}

	}

	void EvANDROID_FacebookLoginFailed (P31Error error)
	{
        // Shows the plugin's own error text, not a localized message.
        EtceteraAndroid.showToast("Facebook: "+error.message, true);
	}

	void EvANDROID_FacebookGraphRequestCompleted(object obj)
	{
	}

	void EvANDROID_FacebookGraphRequestFailed( P31Error error)
	{
	}

	void EvANDROID_FacebookReauthorizationSucceeded ()
	{

		if( m_strTextToWall != string.Empty )
		{
			// Continues the Facebook flow to the confirmation alert once publish permission is
			// granted.
			FacebookSendMessage();
		}
	}	

	void EvANDROID_FacebookReauthorizationFailed (P31Error error)
	{
	}

    void EvFacebookFailedEvent(P31Error error)
    {
        Log("EvFacebookFailedEvent");
        EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_007"), true);
    }

    /// <summary>
    /// Share/Cancel button event dispatcher...
    /// </summary>
    void EvFacebookComposerCompletedEvent(bool success)
    {
        Log("EvFacebookComposerCompletedEvent");
    }
    #endregion

    #region Twitter
    public void LaunchTwitter(string strTextToTwit)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Unlike LaunchFacebook, the pending texts are replaced only when the network is
            // reachable.
            m_strTextToTwit = strTextToTwit;
            m_strTextToWall = string.Empty;

			if(!TwitterAndroid.isLoggedIn())
			{
				// After a successful login, EvAndroid_TwitterLogged calls TwittMessage, so this
				// path ends at the same alert.
				TwitterAndroid.showLoginDialog();
			}
			else
			{
				TwittMessage();
			}
        }
        else
            EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_002"), true);
    }

    /// <summary>
    /// Does not clear pathToScreenshot, which only the Facebook branch reads.
    /// </summary>
    private void TwittMessage()
    {
        CaptureScreenshot();
        string strTitle = LocalizationManager.singleton.GetText("ID_SYS_026");
        EtceteraAndroid.showAlert(strTitle, m_strTextToTwit, LocalizationManager.singleton.GetText("ID_SYS_030"), LocalizationManager.singleton.GetText("ID_SYS_020"));
    }

    /// <summary>
    /// Shows the same alert as TwittMessage without taking a capture, and only when tweet text is
    /// pending.
    /// </summary>
    private void TwitterSendMessage()
    {
        if (m_strTextToTwit.Length > 0)
        {
            string strTitle = LocalizationManager.singleton.GetText("ID_SYS_026");
            EtceteraAndroid.showAlert(strTitle, m_strTextToTwit, LocalizationManager.singleton.GetText("ID_SYS_030"), LocalizationManager.singleton.GetText("ID_SYS_020"));
        }
    }

    void EvAndroid_TwitterLogged(string strUserName)
    {
        TwittMessage();
    }
    void EvAndroid_TwitterInitialized()
    {
        if (!TwitterAndroid.isLoggedIn())
            TwitterAndroid.showLoginDialog();
        else
        {
            TwittMessage();
        }
    }
    void EvAndroid_TwitterLoginFailed(string error)
    {
        EtceteraAndroid.showToast("Twitter: " + error, true);
    }

    void EvAndroid_TwitterSucceededEvent(object response)
    {
		// Reported when the plugin reports the request finished.
		Achievements.instance.reportAchievement("TW1");
        EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_008"), true);
    }

    void EvTwitterFailedEvent(object response)
    {
        Log("EvTwitterFailedEvent");
        EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_007"), true);
    }

    /// <summary>
    /// Receives clicks from every Etcetera alert and acts only on the button labelled with the
    /// localized ID_SYS_030, the confirm label both flows pass to showAlert; the cancel label
    /// ID_SYS_020 does nothing. The two blocks are independent, but the launch methods leave only
    /// one text non-empty.
    /// </summary>
    void EvTwitterAccepted(string strTextButton)
    {
        if (m_strTextToTwit.Length > 0 && strTextButton == LocalizationManager.singleton.GetText("ID_SYS_030"))
        {
            if (EventTwitterMessageSent != null)
                EventTwitterMessageSent();
            twitterAndroidAppLink = "http://t.co/LtwnazNm8d";
            string strLinkToSend = m_strTextToTwit + "\n" + twitterAndroidAppLink;

            // Attaches the capture when there is one; imageData is null after a capture attempt
            // off a local network.
            if (imageData != null)
            {
                TwitterAndroid.postStatusUpdate(strLinkToSend, imageData);
            }
            else
                TwitterAndroid.postStatusUpdate(strLinkToSend);
        }
        
        if (m_strTextToWall.Length > 0 && strTextButton == LocalizationManager.singleton.GetText("ID_SYS_030"))
        {
			// Reported on confirm, before the outcome of the post is known.
			Achievements.instance.reportAchievement("FB1");
            // A saved file means the capture in FacebookSendMessage succeeded, so the in-memory
            // JPEG bytes are posted with the text and link.
            if (pathToScreenshot.Length > 0)
            {
                string strLinkToSend = m_strTextToWall + "\n" + facebookAndroidLink;                               
                Facebook.instance.postImage(imageData, strLinkToSend, completionHandler);
            }
            else
            {
                Facebook.instance.postMessageWithLinkAndLinkToImage(m_strTextToWall, facebookAndroidLink, string.Empty, facebookLinkToImage, string.Empty, completionHandler);
            }
        }
    }
    #endregion

    void CaptureScreenshot()
    {
        // Low and VeryLow quality skip capturing entirely and leave imageData and pathToScreenshot
        // as they were.
        if (QualityManager.currentQualityLevel == CustomQualityLevel.Low || QualityManager.currentQualityLevel == CustomQualityLevel.VeryLow)
            return;

        // Captures only on a local area network connection, not over carrier data.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            int width = Screen.width;
            int height = Screen.height;

            int maxResolution = 1024;
            // Caps height at 1024 and keeps the aspect ratio: a 1536x2048 screen gives width
            // 1536*1024/2048 = 768, height 1024. Integer division truncates any fraction.
            if (height > maxResolution)
            {
                width = width * maxResolution / height;
                height = maxResolution;
            }

            Texture2D screenShot = new Texture2D(width, height, TextureFormat.ARGB32, false);
			RenderTexture renderTex = RenderTexture.GetTemporary(width, height, 16, QualityManager.renderTextureDefaultFormat);

            Camera cameraMain = Camera.mainCamera;
            // In game, the RenderLayers camera first draws into the texture, clearing to colour,
            // and is then reset to a depth clear and the screen. The GUI camera then draws on top;
            // in menus only the main camera is drawn.
            if (MenuManager.isGame)
            {
                Camera cameraRender = RenderLayers.instance.gameObject.camera;
                cameraRender.targetTexture = renderTex;
                cameraRender.clearFlags = CameraClearFlags.Color;
                cameraRender.Render();

                cameraRender.clearFlags = CameraClearFlags.Depth;
                cameraRender.targetTexture = null;

                cameraMain = MenuManager.instance.guiCamera.camera;
            }
                        
            cameraMain.targetTexture = renderTex;
            cameraMain.Render();

            // ReadPixels copies from the active render texture, so this must be set first.
            RenderTexture.active = renderTex;
            screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);            

            // JPEG quality 50 keeps the upload small.
            JPGEncoder encoder = new JPGEncoder(screenShot, 50);
            encoder.doEncoding();
            imageData = encoder.GetBytes();

            // Resetting active and targetTexture makes the camera draw to the screen again; the
            // temporary texture goes back to Unity's pool.
            RenderTexture.ReleaseTemporary(renderTex);
            RenderTexture.active = null;
            cameraMain.targetTexture = null;

            // Texture2D objects are not freed by the garbage collector alone, so each capture
            // destroys its own.
            GameObject.Destroy(screenShot);
            pathToScreenshot = Application.persistentDataPath + "/screenshot.jpg";
            File.WriteAllBytes(pathToScreenshot, imageData);

        }
        else
        {
            imageData = null;
        }
    }

    /// <summary>
    /// Calls to Log, and the evaluation of their arguments, are compiled out unless ENABLE_LOGS is
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("ENABLE_LOGS")]
    private void Log(string message)
    {
        Debug.Log(message);
    }
}
