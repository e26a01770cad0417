// Stand-in for Unity's Animator, AudioSource, UI (Text, Image, Slider), scene loading, PlayerPrefs
// (kept in memory) and the Social API, which hands on to the active platform.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>Parameters only, no clips. A trigger stays set, so GetBool reads it. TieEvent (not
    /// Unity's) stands for a clip's animation event: the message is sent to this object that much
    /// scaled time after the trigger is set.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();
        private readonly Dictionary<int, (float, string)> events = new Dictionary<int, (float, string)>();

        public static int StringToHash(string name) => name.GetHashCode();
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(int id) => parameters.TryGetValue(id, out bool value) && value;
        public bool GetBool(string name) => GetBool(StringToHash(name));

        public void SetTrigger(string name)
        {
            SetBool(name, true);
            if (events.TryGetValue(StringToHash(name), out var tie))
                StartCoroutine(Tie(tie.Item1, tie.Item2));
        }

        public void TieEvent(string trigger, float seconds, string message) => events[StringToHash(trigger)] = (seconds, message);

        private System.Collections.IEnumerator Tie(float seconds, string message)
        {
            yield return new WaitForSeconds(seconds);
            gameObject.SendMessage(message);
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AsyncOperation
    {
        internal int index;
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
        public bool isDone => progress >= 1f;
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key) => values.TryGetValue(key, out string value) ? value : string.Empty;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.SceneIndex };

        /// <summary>The scene is loaded at the end of this frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.pendingLoad = sceneBuildIndex;

        /// <summary>Progress climbs to 0.9 over frames and the scene loads once activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            EngineHost.pendingAsync = new AsyncOperation { index = sceneBuildIndex };
            return EngineHost.pendingAsync;
        }
    }
}
