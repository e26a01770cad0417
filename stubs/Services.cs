// Plain stand-ins for the ad networks (Unity Ads video, AdMob banners) and the games sign-in and
// leaderboard service. None reaches a network: an ad is always ready and finishes, a banner shows
// from LoadAd until Destroy, and sign-in succeeds unless a test sets Refuse.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static int Shown;
        public static bool IsReady() => true;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Shown++;
            EngineHost.Print("ad: " + placementId + " finished");
            // The result comes back inside Show, before it returns, while the real service reports
            // it after the video ends.
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        public static int Showing;
        private bool shown;

        /// <summary>
        /// The arguments are ignored and LoadAd shows the banner at once, where the real view loads
        /// it over the network.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            if (shown) return;
            shown = true;
            Showing++;
            EngineHost.Print("banner shown");
        }

        public void Destroy()
        {
            if (!shown) return;
            shown = false;
            Showing--;
            EngineHost.Print("banner removed");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    /// <summary>Sign-in answers on the next frame, as the service answers later. The leaderboard
    /// keeps a signed-in player's best score per board.</summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static bool Refuse;
        public static int SignIns;
        public readonly Dictionary<string, long> Best = new Dictionary<string, long>();
        private bool signedIn;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate() => (PlayGamesPlatform)(Social.Active = Instance);

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback)
        {
            SignIns++;
            EngineHost.Later(0f, () =>
            {
                signedIn = !Refuse;
                EngineHost.Print(signedIn ? "sign-in: ok" : "sign-in: refused");
                callback(signedIn);
            });
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn && (!Best.TryGetValue(board, out long best) || score > best)) Best[board] = score;
            EngineHost.Print("leaderboard: reported " + score + (signedIn ? "" : " (not signed in)"));
            // The callback runs inside the call, not later as with the real service.
            callback(signedIn);
        }

        public void ShowLeaderboardUI()
        {
            foreach (var entry in Best) EngineHost.Print("leaderboard " + entry.Key + ": " + entry.Value);
            if (Best.Count == 0) EngineHost.Print("leaderboard: empty");
        }
    }
}
