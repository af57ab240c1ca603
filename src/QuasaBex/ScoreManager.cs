/*
 * Tracks the current run's score and a separate persistent high score for each of three maps,
 * using GameManager.Instance.map to pick which one applies. AddScore raises ScoreUpdated on every
 * call. When the run passes the current map's best, it saves the new best, sets HasNewHighScore
 * and raises HighscoreUpdated. Start can overwrite the saved bests with inspector values before
 * Reset loads them, and Reset begins a new run.
 */
using UnityEngine;

namespace QuasaBex
{
    public class ScoreManager : MonoBehaviour
    {
        public static event System.Action<int> ScoreUpdated = (_a) => { };
        public static event System.Action<int> HighscoreUpdated = (_a) => { };
        public static ScoreManager Instance;

        public static readonly string NORMAL_HIGHSCORE = "NORMAL_HIGHSCORE";
        public static readonly string ZIGZAG_HIGHSCORE = "ZIGZAG_HIGHSCORE";
        public static readonly string FOURCOLOR_HIGHSCORE = "FOURCOLOR_HIGHSCORE";

        public int Score { get; private set; }
        public int NormalHighScore { get; private set; }
        public int ZigzagHighScore { get; private set; }
        public int FourColorHighScore { get; private set; }
        public bool HasNewHighScore { get; private set; }

        [Header("최고 점수를 설정한다")]
        public bool resetHighScore;

        [Header("노멀맵 최고 점수 설정")]
        public int resetNormalHighScore;

        [Header("지그재그맵 최고 점수 설정")]
        public int resetZigzagHighScore;

        [Header("4색맵 최고 점수 설정")]
        public int resetFourColorHighScore;

        public int HighScore()
        {
            // Maps other than these three have no stored best, so they report 0.
            if (GameManager.Instance.map == Map.Normal)
            {
                return NormalHighScore;
            }
            else if (GameManager.Instance.map == Map.Zigzag)
            {
                return ZigzagHighScore;
            }
            else if (GameManager.Instance.map == Map.FourColor)
            {
                return FourColorHighScore;
            }
            else
            {
                return 0;
            }
        }

        private void Awake()
        {
            if (Instance)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        private void Start()
        {
            // Debug override that writes the three inspector values into PlayerPrefs before Reset,
            // so the loaded bests equal them. If resetHighScore stays on, this repeats each time
            // the persistent instance starts.
            if (resetHighScore)
            {
                PlayerPrefs.SetInt(NORMAL_HIGHSCORE, resetNormalHighScore);
                PlayerPrefs.SetInt(ZIGZAG_HIGHSCORE, resetZigzagHighScore);
                PlayerPrefs.SetInt(FOURCOLOR_HIGHSCORE, resetFourColorHighScore);
                Debug.LogWarning("맵의 최고점수가 임의로 수정되었습니다");
            }
            Reset();
        }

        /// <summary>
        /// Clears only the run state (Score and HasNewHighScore); high scores are reloaded from
        /// PlayerPrefs, not cleared.
        /// </summary>
        public void Reset()
        {
            Score = 0;

            NormalHighScore = PlayerPrefs.GetInt(NORMAL_HIGHSCORE, 0);
            ZigzagHighScore = PlayerPrefs.GetInt(ZIGZAG_HIGHSCORE, 0);
            FourColorHighScore = PlayerPrefs.GetInt(FOURCOLOR_HIGHSCORE, 0);

            HasNewHighScore = false;
        }

        public void AddScore(int amount)
        {
            Score += amount;
            // Raised before the high-score check, so listeners see the new score even when no
            // record is set.
            ScoreUpdated(Score);

            // Maps outside these three cases update only the score.
            switch (GameManager.Instance.map)
            {
                case Map.Normal:
                {
                    // The comparison is strictly greater. With a best of 120, reaching 120 changes
                    // nothing, while reaching 125 saves 125, sets the flag and raises
                    // HighscoreUpdated(125). Later additions in the same run raise it again as the
                    // score keeps climbing.
                    if (Score > NormalHighScore)
                    {
                        NormalHighScore = Score;
                        PlayerPrefs.SetInt(NORMAL_HIGHSCORE, NormalHighScore);

                        HasNewHighScore = true;
                        HighscoreUpdated(NormalHighScore);
                    }
                }
                break;

                case Map.Zigzag:
                {
                    if (Score > ZigzagHighScore)
                    {
                        ZigzagHighScore = Score;
                        PlayerPrefs.SetInt(ZIGZAG_HIGHSCORE, ZigzagHighScore);

                        HasNewHighScore = true;
                        HighscoreUpdated(ZigzagHighScore);
                    }
                }
                break;

                case Map.FourColor:
                {
                    if (Score > FourColorHighScore)
                    {
                        FourColorHighScore = Score;
                        PlayerPrefs.SetInt(FOURCOLOR_HIGHSCORE, FourColorHighScore);

                        HasNewHighScore = true;
                        HighscoreUpdated(FourColorHighScore);
                    }
                }
                break;
            }
        }
    }
}
