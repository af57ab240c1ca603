/*
 * Declares only the enumerations shared across the QuasaBex namespace: language, map style, game
 * and ad events, social-link provider and link state, scene, and a map list split into single and
 * multiplayer entries.
 */
using UnityEngine;

namespace QuasaBex
{
    public enum Languages
    {
        Korean,
        English,
    }
    public enum Map
    {
        Normal,
        Zigzag,
        FourColor,
    }
    public enum GameEvent
    {
        Start, Pause, GameOver,
    }
    public enum AdEvent
    {
        ShouldRewardVideo, Displayed, Skipped, Failed,
    }
    public enum InterlockingCompany
    {
        None,
        Facebook,
        Twitter,
    }
    public enum CurrentInterlocking
    {
        NotInterlocking,
        ingFacebook,
        ingTwitter,
    }
    public enum CurrentScene
    {
        Launcher,
        Tutorial,
        Main,
        Multiplay,
    }
    /// <summary>
    /// Values take their declaration order, so single maps are 0–2 and multiplayer maps 3–5, with
    /// MultiSpaceOfUnknown equal to 3.
    /// </summary>
    public enum MapList
    {
        SingleSpaceOfUnknown,
        SingleBeachOfZigzag,
        SingleRainbowVillage,
        MultiSpaceOfUnknown,
        MultiBeachOfZigzag,
        MultiRainbowVillage,
    }
}
