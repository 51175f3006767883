// Stand-in for the Prime31 Android plugins (Facebook, Twitter, Etcetera): the sign-in and posting
// services are not rebuilt. Logins succeed and answer through the managers' events as the plugins
// do, posts are printed, toasts and alerts go to the console, and an alert's button is read from
// standard input (1 or 2).
using System;

namespace Prime31
{
    public class P31Error
    {
        public string message;
    }

    public enum FacebookSessionDefaultAudience { Everyone }

    public static class FacebookManager
    {
        public static Action<string> dialogCompletedWithUrlEvent;
        public static Action<P31Error> dialogFailedEvent;
        public static Action preLoginSucceededEvent;
        public static Action sessionOpenedEvent;
        public static Action<P31Error> loginFailedEvent;
        public static Action reauthorizationSucceededEvent;
        public static Action<object> graphRequestCompletedEvent;
        public static Action<P31Error> graphRequestFailedEvent;
        public static Action<P31Error> reauthorizationFailedEvent;
    }

    public static class FacebookAndroid
    {
        static bool sessionValid;

        public static void init(bool enableLogging) { }

        public static bool isSessionValid() => sessionValid;

        public static void loginWithReadPermissions(string[] permissions)
        {
            // Login succeeds here at once, with no login screen; the plugin asks the user to sign
            // in first.
            sessionValid = true;
            FacebookManager.preLoginSucceededEvent?.Invoke();
        }

        public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
        {
            FacebookManager.reauthorizationSucceededEvent?.Invoke();
        }

        public static void logout() { sessionValid = false; }
    }

    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();

        public void postImage(byte[] image, string message, Action<string, object> completionHandler)
        {
            Console.WriteLine("Facebook post: " + message + " [image " + image.Length + " bytes]");
            // The handler runs here before the call returns, with a null error and result; the
            // plugin calls it only when the network request ends.
            completionHandler(null, null);
        }

        public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
        {
            Console.WriteLine("Facebook post: " + message + " [link " + link + ", image link " + linkToImage + "]");
            completionHandler(null, null);
        }
    }

    public static class TwitterManager
    {
        public static Action<string> loginSucceededEvent;
        public static Action<string> loginFailedEvent;
        public static Action<object> requestDidFinishEvent;
        public static Action<object> requestDidFailEvent;
    }

    public static class TwitterAndroid
    {
        static bool loggedIn;

        /// <summary>
        /// The keys are ignored here; the plugin needs them to reach Twitter.
        /// </summary>
        public static void init(string consumerKey, string consumerSecret) { }

        public static bool isLoggedIn() => loggedIn;

        public static void logout() { loggedIn = false; }

        public static void showLoginDialog()
        {
            // Login succeeds here with no dialog shown, under the local user name; the plugin
            // shows Twitter's sign-in.
            loggedIn = true;
            TwitterManager.loginSucceededEvent?.Invoke(Environment.UserName);
        }

        public static void postStatusUpdate(string status) { postStatusUpdate(status, null); }

        public static void postStatusUpdate(string status, byte[] image)
        {
            Console.WriteLine("Tweet: " + status + (image == null ? "" : " [image " + image.Length + " bytes]"));
            TwitterManager.requestDidFinishEvent?.Invoke(status);
        }
    }

    public static class EtceteraAndroidManager
    {
        public static Action<string> alertButtonClickedEvent;
    }

    public static class EtceteraAndroid
    {
        public static void showToast(string text, bool useShortDuration)
        {
            Console.WriteLine("Toast: " + text);
        }

        /// <summary>Prints the alert, then presses the button whose number is read from standard input;
        /// at the end of input no button is pressed.</summary>
        public static void showAlert(string title, string message, string positiveButton, string negativeButton)
        {
            Console.WriteLine("Alert: " + title + "\n" + message + "\n1) " + positiveButton + "  2) " + negativeButton);
            // Blocks until a line is read; the plugin's alert returns at once and reports the
            // press later through the event.
            string pressed = Console.ReadLine()?.Trim();
            string button = pressed == "1" ? positiveButton : pressed == "2" ? negativeButton : null;
            if (button != null)
                EtceteraAndroidManager.alertButtonClickedEvent?.Invoke(button);
        }
    }
}
