/*
 * The constructor builds the scene as the example does, after setting the shared statics back to
 * fixed defaults, giving each test its own temporary data folder and sending console output to a
 * StringWriter. Dispose destroys the managers, puts back the console and deletes the folder. Most
 * tests run LaunchTwitter or LaunchFacebook through Share, which supplies the alert's answer on
 * standard input. They then check the captured text, the screenshot file, achievements, rewards
 * and the plugin login state. The stubs print each post, toast, alert and render, so checks on the
 * output show what the plugins and renderer were asked to do.
 */
using System;
using System.IO;
using System.Linq;
using Prime31;
using SkiaSharp;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives SocialManager in a scene built as the example builds it. The engine and the plugins keep
/// static state, so every test stays in this one class, which xunit runs one test at a time.
/// </summary>
public class SocialManagerTests : IDisposable
{
    /// <summary>
    /// Kept so that Dispose can restore the real console after the constructor redirects it.
    /// </summary>
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// Several tests compare the whole text, so everything printed since the redirect must match,
    /// including output from the components' Awake.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly GameObject managers = new GameObject("Managers");
    readonly SocialManager social;
    readonly Camera guiCamera, gameLayerCamera;
    readonly string screenshot;

    public SocialManagerTests()
    {
        // Unity makes a destroyed singleton compare equal to null; the stand-in does not.
        SocialManager.singleton = null;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The data folder is new for each test, so a screenshot found there was written by this
        // test.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        screenshot = Application.persistentDataPath + "/screenshot.jpg";
        Screen.width = 720;
        Screen.height = 1280;
        QualityManager.currentQualityLevel = CustomQualityLevel.High;
        MenuManager.isGame = false;
        // Redirected before the components are added, so anything printed by Awake is captured
        // too.
        Console.SetOut(output);

        managers.AddComponent<LocalizationManager>();
        managers.AddComponent<GameSettings>();
        managers.AddComponent<Achievements>();
        MenuManager menuManager = managers.AddComponent<MenuManager>();
        social = managers.AddComponent<SocialManager>();
        // The Facebook tests expect this link in the posted text.
        social.facebookAndroidLink = "https://facebook.test/game";
        Camera.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
        menuManager.guiCamera = new GameObject("GUI Camera");
        guiCamera = menuManager.guiCamera.AddComponent<Camera>();
        GameObject gameLayer = new GameObject("Game Layer Camera");
        gameLayerCamera = gameLayer.AddComponent<Camera>();
        gameLayer.AddComponent<RenderLayers>();
    }

    public void Dispose()
    {
        // Destroy sends OnDestroy to each manager; the singleton test checks that this logs out
        // and clears the static plugin events, which would otherwise reach later tests.
        GameObject.Destroy(managers);
        Console.SetOut(console);
        Directory.Delete(Application.persistentDataPath, true);
    }

    static string Text(string id) => LocalizationManager.singleton.GetText(id);

    /// <summary>Runs a share whose alert is answered with the given button (1 confirms, 2 cancels).</summary>
    string Share(string button, Action launch)
    {
        // With "1\n" the first ReadLine gives "1" and any later one gives null, so a second alert
        // in the same share presses nothing; an empty button gives a blank line, which presses
        // nothing either.
        Console.SetIn(new StringReader(button + "\n"));
        launch();
        // The text includes earlier shares in the same test, not only this one.
        return output.ToString();
    }

    [Fact]
    public void TwitterShareConfirmedPostsTextLinkAndScreenshot()
    {
        int sent = 0;
        Action listener = () => sent++;
        SocialManager.EventTwitterMessageSent += listener;
        string shown = Share("1", () => social.LaunchTwitter("I scored 120"));
        // The event is static, so the listener is removed to keep it from counting shares in later
        // tests.
        SocialManager.EventTwitterMessageSent -= listener;

        Assert.Equal(1, sent);
        // Text and link arrive as one status with a line break, and the byte count is taken from
        // the saved file, so the tweet must carry the same JPEG that was written.
        Assert.Contains("Tweet: I scored 120\nhttp://t.co/LtwnazNm8d [image " + new FileInfo(screenshot).Length + " bytes]", shown);
        Assert.Contains("TW1", Achievements.instance.reported);
        // The success toast must be the last output, after the tweet.
        Assert.EndsWith("Toast: " + Text("ID_SYS_008") + "\n", shown);
    }

    [Fact]
    public void FacebookShareConfirmedLogsInReauthorizesAndPostsScreenshot()
    {
        string shown = Share("1", () => social.LaunchFacebook("I scored 120"));

        // The stub's login is what sets the session, so a valid session shows that a login was
        // requested.
        Assert.True(FacebookAndroid.isSessionValid());
        Assert.Contains("Alert: " + Text("ID_SYS_024"), shown);
        Assert.Contains("FB1", Achievements.instance.reported);
        Assert.Contains("Facebook post: I scored 120\nhttps://facebook.test/game [image " + new FileInfo(screenshot).Length + " bytes]", shown);
    }

    [Fact]
    public void ScreenshotIsCappedAt1024HighKeepingTheRatio()
    {
        Screen.width = 1280;
        Screen.height = 1920;
        // The alert is cancelled and the file is still read below, so the screenshot must be
        // written before the answer.
        Share("2", () => social.LaunchTwitter("I scored 120"));

        using SKCodec codec = SKCodec.Create(screenshot);
        Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
        // 1280x1920 capped at 1024 high: the width is 1280 * 1024 / 1920 = 682.67, which gives
        // 682.
        Assert.Equal((682, 1024), (codec.Info.Width, codec.Info.Height));
    }

    [Fact]
    public void PluginAnswersGiveTheRewardAndShowTheirToasts()
    {
        GameSettings.instance.cans = 3;
        // Invokes the handlers hooked on the static plugin events directly, without running a
        // share; a null delegate would throw here.
        FacebookManager.dialogCompletedWithUrlEvent("https://facebook.test/dialog");
        // 3 + 10 = 13 with the default reward.
        Assert.Equal(3 + GameSettings.instance.twitterCansReward, GameSettings.instance.cans);

        FacebookManager.loginFailedEvent(new P31Error { message = "denied" });
        TwitterManager.loginFailedEvent("cancelled");
        FacebookManager.dialogFailedEvent(new P31Error());
        TwitterManager.requestDidFailEvent(null);
        string failed = Text("ID_SYS_007");
        // Login failures show the plugin's message after the network name, while dialog and
        // request failures show the generic text, even with an empty or null error.
        Assert.Equal("Toast: Facebook: denied\nToast: Twitter: cancelled\nToast: " + failed + "\nToast: " + failed + "\n", output.ToString());
    }

    [Fact]
    public void CopyDestroysItselfAndDestroyingTheSingletonLogsOutAndUnhooks()
    {
        // A second SocialManager, such as the next scene would add, must leave the first one as
        // singleton without hooking the events again: the toast appears once.
        new GameObject("Managers of the next scene").AddComponent<SocialManager>();
        Assert.Same(social, SocialManager.singleton);
        TwitterManager.loginFailedEvent("cancelled");
        Assert.Equal("Toast: Twitter: cancelled\n", output.ToString());

        // Empty answers press no button; these calls only log in to both networks, so the destroy
        // below has sessions to end.
        Share("", () => social.LaunchTwitter("I scored 120"));
        Share("", () => social.LaunchFacebook("I scored 120"));
        Assert.True(TwitterAndroid.isLoggedIn() && FacebookAndroid.isSessionValid());
        GameObject.Destroy(managers);

        Assert.False(TwitterAndroid.isLoggedIn() || FacebookAndroid.isSessionValid());
        // Every public static delegate field of the three classes is checked, so any event that
        // gets hooked must also be unhooked on destroy.
        var callbacks = new[] { typeof(FacebookManager), typeof(TwitterManager), typeof(EtceteraAndroidManager) }.SelectMany(type => type.GetFields());
        Assert.All(callbacks, callback => Assert.Null(callback.GetValue(null)));
    }

    [Fact]
    public void OfflineShowsNoConnectionAndAttemptsNoLogin()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        social.LaunchTwitter("I scored 120");
        social.LaunchFacebook("I scored 120");

        Assert.False(TwitterAndroid.isLoggedIn() || FacebookAndroid.isSessionValid());
        // No alert is printed, so neither share reaches the alert and no input is needed.
        Assert.Equal("Toast: " + Text("ID_SYS_002") + "\nToast: " + Text("ID_SYS_002") + "\n", output.ToString());
    }

    [Fact]
    public void CancelPostsNothingAndReportsNoAchievement()
    {
        Share("2", () => social.LaunchTwitter("I scored 120"));
        string shown = Share("2", () => social.LaunchFacebook("I scored 120"));

        Assert.DoesNotContain("Tweet:", shown);
        Assert.DoesNotContain("Facebook post:", shown);
        Assert.Empty(Achievements.instance.reported);
    }

    [Fact]
    public void CarrierNetworkSharesWithoutScreenshot()
    {
        // This cancelled share over Wi-Fi leaves a screenshot on disk, so the carrier shares below
        // are shown to skip the image even when a file exists.
        Share("2", () => social.LaunchTwitter("an earlier share over Wi-Fi"));
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Share("1", () => social.LaunchTwitter("I scored 120"));
        string shown = Share("1", () => social.LaunchFacebook("I scored 120"));

        Assert.Contains("Tweet: I scored 120\nhttp://t.co/LtwnazNm8d\n", shown);
        // Without a screenshot Facebook falls back to a link post, with an empty image link.
        Assert.Contains("Facebook post: I scored 120 [link https://facebook.test/game, image link ]", shown);
    }

    [Fact]
    public void LowQualityLevelsTakeNoScreenshot()
    {
        foreach (CustomQualityLevel level in new[] { CustomQualityLevel.Low, CustomQualityLevel.VeryLow })
        {
            QualityManager.currentQualityLevel = level;
            // Each share is confirmed, so any screenshot taken would show up as an image in the
            // post.
            Share("1", () => social.LaunchTwitter("I scored 120"));
        }

        // The folder is new for this test, so the file can only come from these shares.
        Assert.False(File.Exists(screenshot));
        Assert.DoesNotContain("Render:", output.ToString());
        Assert.DoesNotContain("[image", output.ToString());
    }

    [Fact]
    public void DuringPlayCaptureDrawsGameLayerThenGuiAndClearsTargets()
    {
        MenuManager.isGame = true;
        Share("2", () => social.LaunchTwitter("I scored 120"));

        // The game layer is drawn first, cleared to colour, and then the GUI over it; 720x1280
        // capped at 1024 high gives 720 * 1024 / 1280 = 576 wide. The GUI's clear flag is not
        // checked.
        Assert.StartsWith("Render: Game Layer Camera into 576x1024, clear Color\nRender: GUI Camera into 576x1024, clear ", output.ToString());
        // Afterwards the cameras draw to the screen again, with a depth clear on the game layer.
        Assert.Equal(CameraClearFlags.Depth, gameLayerCamera.clearFlags);
        Assert.Null(gameLayerCamera.targetTexture);
        Assert.Null(guiCamera.targetTexture);
    }

    [Fact]
    public void ShippedTextsHoldEveryIdAndDistinctButtons()
    {
        foreach (string id in new[] { "ID_SYS_002", "ID_SYS_007", "ID_SYS_008", "ID_SYS_020", "ID_SYS_024", "ID_SYS_026", "ID_SYS_030" })
            Assert.NotEqual(id, Text(id));
        // The alert reports a press by the button's text, so equal labels could not be told apart.
        Assert.NotEqual(Text("ID_SYS_020"), Text("ID_SYS_030"));
    }
}
