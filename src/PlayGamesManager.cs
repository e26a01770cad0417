/*
 * Keeps one Google Play Games session for the whole app. The first instance survives scene loads,
 * makes Play Games the Social backend and signs in. The static methods report scores to the
 * leaderboard and open it. Sign-in results are passed to the main menu when scene 0 is active.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using UnityEngine.SceneManagement;

public class PlayGamesManager : MonoBehaviour
{
    public static PlayGamesManager Instance;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A copy that arrives with a later scene removes itself and returns early, so platform
            // setup and sign-in run only once.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        var config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        LogIn();
    }

    public static void LogIn()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("LOGGED IN");
                // Reports the stored best score after sign-in, so a best score saved earlier also
                // reaches the leaderboard.
                if (ZPlayerPrefs.HasKey("HighScore"))
                {
                    UpdateLeaderBoard(ZPlayerPrefs.GetInt("HighScore"));
                }
                if (SceneManager.GetActiveScene().buildIndex == 0)
                {
                    MainMenu temp = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<MainMenu>();
                    temp.LoggedIn(true);
                }
            }
            else
            {
                if (SceneManager.GetActiveScene().buildIndex == 0)
                {
                    MainMenu temp = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<MainMenu>();
                    temp.LoggedIn(false);
                }
                Debug.Log("FAILED LOG IN");
            }
        });
    }

    public static void UpdateLeaderBoard(int Score)
    {
        // The result is ignored, and a failed report is not retried.
        Social.ReportScore(Score, "LEADERBOARD_ID", (bool success) => { });
    }

    public static void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
