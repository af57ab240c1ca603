/*
 * Keeps one persistent object that sets up Google Play Games, signs the player in and sends scores
 * to leaderboards. Awake keeps the first instance across scene loads. Start configures and
 * activates the platform, then signs in. Each report method passes an integer score with one of
 * the four leaderboard IDs set in the inspector.
 */
using UnityEngine;

public class GooglePlayGamesManager : MonoBehaviour
{
    public static GooglePlayGamesManager Instance;

    #region 싱글플레이 리더보드

    [Header("싱글플레이 리더보드")]
    [Header("미지의 공간 (싱글플레이) 리더보드 ID")]
    public string SingleSpaceOfUnknownID;

    [Header("지그재그 해변 (싱글플레이) 리더보드 ID")]
    public string SingleBeachOfZigzagID;

    [Header("무지개 마을 (싱글플레이) 리더보드 ID")]
    public string SingleRainbowVillageID;

    #endregion

    #region 멀티플레이 리더보드

    [Header("멀티플레이 리더보드")]
    [Header("큐브레이스 랭킹 리더보드 ID")]
    public string CubeRaceRankingID;

    #endregion

    /// <summary>
    /// A second copy, for example one created when the starting scene loads again, destroys its own
    /// object at once, so Instance keeps pointing at the first copy.
    /// </summary>
    void Awake()
    {
        if (Instance)
        {
            DestroyImmediate(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void Start()
    {
        // Start runs after the Awake calls of the scene's objects, so the singleton check has
        // settled. The client is initialized with this default configuration before Activate, and
        // the sign-in check comes last.
        var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        // 디버그 로그 활성화
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // GPG 플랫폼 활성화
        GooglePlayGames.PlayGamesPlatform.Activate();
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() == false) SignIn();
    }

    public void SignIn()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) =>
        {
            if (success == true) return;
            else return;
        });
    }

    public void SignOut()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
    }

    #region 싱글플레이 리더보드 리포트

    public void SingleSpaceOfUnknownReportScore(int score)
    {
        // Each report call sends the raw integer to the leaderboard whose ID was typed in the
        // inspector; the four report methods differ only in that ID.
        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, SingleSpaceOfUnknownID, (bool success) =>
        {
            if (success == true) return;
            else return;
        });
    }

    public void SingleBeachOfZigzagReportScore(int score)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, SingleBeachOfZigzagID, (bool success) =>
        {
            if (success == true) return;
            else return;
        });
    }

    public void SingleRainbowVillageReportScore(int score)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, SingleRainbowVillageID, (bool success) =>
        {
            if (success == true) return;
            else return;
        });
    }
    #endregion

    #region 멀티플레이 리더보드 리포트

    public void CubeRaceRankingReport(int score)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, CubeRaceRankingID, (bool success) =>
        {
            if (success == true) return;
            else return;
        });
    }

    #endregion
}
