/*
 * Static flags that scripts share for death, pause, trap clearing, death count and ad state.
 */
using UnityEngine;

public static class GlobalInfo
{
    public static bool PlayerIsDead;
    public static bool DeActivateTraps;
    public static bool IsPaused;
    public static int DeathCount;
    public static bool wasUnityAds = true;
}
