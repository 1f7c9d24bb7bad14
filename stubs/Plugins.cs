// Stand-ins for prime31's Android plugins (AdMob, Play Game Services, Etcetera, Twitter, Facebook), the iOS Game
// Center plugin and the web view plugin's demo. There are no ad, sign-in or social services here: each says
// through Debug.Log what it was asked, keeps what its callers read back and raises the events they listen for.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { TopCenter }

public static class AdMobAndroidManager
{
    public static Action<string> failedToReceiveAdEvent;
    public static Action receivedAdEvent;
}

/// There is no ad network here, so a banner request is answered with failedToReceiveAdEvent.
public static class AdMobAndroid
{
    public static void init(string publisherId) { Debug.Log("AdMob init: " + publisherId); }

    public static void setTestDevices(string[] testDevices) { Debug.Log("AdMob test devices: " + string.Join(", ", testDevices)); }

    public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
    {
        Debug.Log("AdMob banner: " + type + " at " + placement);
        if (AdMobAndroidManager.failedToReceiveAdEvent != null) AdMobAndroidManager.failedToReceiveAdEvent("no ad network here");
    }

    public static void hideBanner(bool shouldHide) { Debug.Log("AdMob banner hidden: " + shouldHide); }
}

public enum GPGLeaderboardTimeScope { AllTime }

public static class GPGManager
{
    public static Action<string> authenticationSucceededEvent;
}

/// Signs a local player in; keeps the scores submitted and the achievements unlocked.
public static class PlayGameServices
{
    internal static bool signedIn;
    public static Dictionary<string, long> scores = new Dictionary<string, long>();
    public static List<string> achievements = new List<string>();

    public static bool isSignedIn() { return signedIn; }

    public static void authenticate()
    {
        signedIn = true;
        Debug.Log("Play Game Services: signed in localPlayer");
        if (GPGManager.authenticationSucceededEvent != null) GPGManager.authenticationSucceededEvent("localPlayer");
    }

    public static void submitScore(string leaderboardId, long score)
    {
        scores[leaderboardId] = score;
        Debug.Log("Play Game Services: score " + score + " submitted to " + leaderboardId);
    }

    public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
    {
        long score;
        scores.TryGetValue(leaderboardId, out score);
        Debug.Log("Play Game Services: leaderboard " + leaderboardId + " (" + timeScope + "): " + score);
    }

    public static void showAchievements() { Debug.Log("Play Game Services: achievements [" + string.Join(", ", achievements) + "]"); }

    public static void unlockAchievement(string achievementId, bool fullyUnlock)
    {
        if (!achievements.Contains(achievementId)) achievements.Add(achievementId);
        Debug.Log("Play Game Services: achievement unlocked " + achievementId);
    }
}

public static class EtceteraAndroid
{
    public static void askForReviewNow(string title, string message, bool isAmazonAppStore) { Debug.Log("Review prompt: " + title + " - " + message); }

    public static void showProgressDialog(string title, string message) { Debug.Log("Progress dialog: " + title + " - " + message); }

    public static void hideProgressDialog() { Debug.Log("Progress dialog hidden"); }

    public static void showAlert(string title, string message, string positiveButton) { Debug.Log("Alert: " + title + " - " + message + " [" + positiveButton + "]"); }
}

public static class TwitterManager
{
    public static Action<string> loginFailedEvent;
    public static Action<object> requestDidFinishEvent;
    public static Action<string> requestDidFailEvent;
}

/// The login dialog logs in after an init with a key and a secret; a post needs a login.
public static class TwitterAndroid
{
    internal static bool keyed, loggedIn;

    public static void init(string consumerKey, string consumerSecret)
    {
        keyed = !string.IsNullOrEmpty(consumerKey) && !string.IsNullOrEmpty(consumerSecret);
        Debug.Log("Twitter init");
    }

    public static bool isLoggedIn() { return loggedIn; }

    public static void showLoginDialog()
    {
        Debug.Log("Twitter login dialog");
        loggedIn = keyed;
        if (!keyed && TwitterManager.loginFailedEvent != null) TwitterManager.loginFailedEvent("no consumer key and secret");
    }

    public static void postStatusUpdate(string status, byte[] fileBytes)
    {
        Debug.Log("Twitter post: " + status + " (" + fileBytes.Length + " bytes of picture)");
        if (loggedIn && TwitterManager.requestDidFinishEvent != null) TwitterManager.requestDidFinishEvent(status);
        if (!loggedIn && TwitterManager.requestDidFailEvent != null) TwitterManager.requestDidFailEvent("not logged in");
    }
}

/// A login after init makes the session valid.
public static class FacebookAndroid
{
    internal static bool initialised, sessionValid;

    public static void init(bool printKeyHash)
    {
        initialised = true;
        Debug.Log("Facebook init");
    }

    public static bool isSessionValid() { return sessionValid; }

    public static void loginWithPublishPermissions(string[] permissions)
    {
        sessionValid = initialised;
        Debug.Log("Facebook login with " + string.Join(", ", permissions) + ": " + (sessionValid ? "session valid" : "not initialised"));
    }

    public static void showDialog(string dialogType, Dictionary<string, string> parameters)
    {
        Debug.Log("Facebook dialog " + dialogType + ": " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }
}

public class CEvent
{
    public object data;
}

public class LeaderBoardScoreData
{
    int score;

    public LeaderBoardScoreData(int score) { this.score = score; }

    public int GetIntScore() { return score; }
}

/// getScore answers through scoreLoadedEvent with the score kept for that leaderboard id, 0 when none is.
public static class GameCenterManager
{
    public static Dictionary<string, int> scores = new Dictionary<string, int>();
    public static Action<CEvent> scoreLoadedEvent;

    public static void getScore(string leaderboardId)
    {
        int score;
        scores.TryGetValue(leaderboardId, out score);
        Debug.Log("Game Center: score of " + leaderboardId + " is " + score);
        if (scoreLoadedEvent != null) scoreLoadedEvent(new CEvent { data = new LeaderBoardScoreData(score) });
    }
}

/// The web view demo's back button: there is no GUI here, so it only counts the calls.
public static class KitchenSink
{
    public static int backCalls;

    public static void OnGUIBack() { backCalls++; }
}
