/*
 * Tracks the coins and rainbow diamonds gained today and pays a one-time reward for each once its
 * daily goal is reached. At Start it waits for InternetManager to report a connection, then reads
 * the current date from a time server. It compares that date with the one saved in PlayerPrefs: a
 * later date saves the new day and zeroes the counters, and any other result loads the saved
 * counters and paid flags. CoinManager feeds coin gains in through AddTodayCoins. Several steps
 * also call FirebaseManager.RecordingDailyData, but only when interlockingCompany matches the
 * single value checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuasaBex
{
    public class DailyRewardManager : MonoBehaviour
    {
        //------------------------------// Daily Reward Manager //------------------------------//
        public static readonly string TODAYCOINS = "Today Coins";//오늘의 코인
        public static readonly string TODAYRAINBOWDIAMONDS = "Today Rainbow Diamonds";//오늘의 다이아몬드
        public static readonly string TODAYCONISCOMPLETE = "Today Coins Complete";//오늘의 코인 완료
        public static readonly string TODAYRAINBOWDIAMONDSCOMPLETE = "Today Rainbow Diamonds Complete";//오늘의 다이아몬드 완료

        public static readonly string DAILYREWARDYEAR = "Daily Reward Recorded Year";//데일리 보상 체크 년도
        public static readonly string DAILYREWARDMONTH = "Daily Reward Recorded Month";//데일리 보상 체크 월
        public static readonly string DAILYREWARDDAY = "Daily Reward Recorded Day";//데일리 보상 체크 일

        public static DailyRewardManager Instance;  // daily quest instance

        public int TodayCoins;//오늘의 코인
        public int TodayRainbowDiamonds;//오늘의 무지개다이아몬드

        /// <summary>
        /// Daily coin goal, which is also the number of coins paid once the goal is reached.
        /// </summary>
        [Header("보너스 코인의 완료 갯수")]
        public int CompleteCoins;//코인 완료 횟수
        /// <summary>
        /// Daily diamond goal; reaching it pays one diamond.
        /// </summary>
        [Header("무지개 다이아몬드의 완료 갯수")]
        public int CompleteRainbowDiamond;//무지개 다이아몬드 완료 횟수

        [Header("현재 시간")]
        public string CurrentTime;//현재 시간 받아옴
        //현재 시간
        public int NowYear;//현재 년도
        public int NowMonth;//현재 월
        public int NowDay;//현재 일
        public int NowHour;//현재 시
        public int NowMin;//현재 분
        public int NowSec;//현재 초
        //현재 시간
        string CurrentYear;
        string CurrentMonth;
        string CurrentDay;
        string CurrentHour;
        string CurrentMin;
        string CurrentSec;

        /// <summary>
        /// Paid flags: the two Complete methods return early when their flag is set, so each reward
        /// is paid at most once while the flag stays true.
        /// </summary>
        public bool PayTodayCoins;//오늘의 코인 완료 확인
        public bool PayTodayRainbowDiamonds;//무지개 다이아몬드 완료 확인

        //------------------------------// Method //------------------------------//
        private void Awake()
        {
            //복제 방지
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
            StartCoroutine(CRCheckCurrentTime());
        }

        /// <summary>
        /// Waits for internet, then requests the server time. A failed request leaves the date
        /// fields at zero, runs no daily check and loads the recorded day's progress.
        /// </summary>
        IEnumerator CRCheckCurrentTime()
        {
            while (!InternetManager.Instance.onInternet)
            {
                yield return null;
            }
            if (InternetManager.Instance.onInternet)
            {
                WWW request = new WWW("http://time-server.example/game/nowtime.php");
                yield return request;
                if (request.error == null)
                {
                    DateTime formTime = Convert.ToDateTime(request.text);
                    CurrentTime = formTime.ToString();

                    // Parses by position around the first '-' and the first ':', assuming text
                    // shaped like YYYY-MM-DD hh:mm:ss. With '-' at index 4, the year is
                    // Substring(0, 4), the month Substring(5, 2) and the day Substring(8, 2). With
                    // ':' at index 13, the hour, minute and second start at 11, 14 and 17.
                    int id = request.text.IndexOf('-');
                    CurrentYear = request.text.Substring(id - 4, 4);
                    CurrentMonth = request.text.Substring(id + 1, 2);
                    CurrentDay = request.text.Substring(id + 4, 2);

                    int id2 = request.text.IndexOf(':');
                    CurrentHour = request.text.Substring(id2 - 2, 2);
                    CurrentMin = request.text.Substring(id2 + 1, 2);
                    CurrentSec = request.text.Substring(id2 + 4, 2);

                    NowYear = Convert.ToInt32(CurrentYear);
                    NowMonth = Convert.ToInt32(CurrentMonth);
                    NowDay = Convert.ToInt32(CurrentDay);
                    NowHour = Convert.ToInt32(CurrentHour);
                    NowMin = Convert.ToInt32(CurrentMin);
                    NowSec = Convert.ToInt32(CurrentSec);

                    // Only a successful request fills the Now fields before the date comparison
                    // runs.
                    CheckDailyReward();
                }
                else
                {
                    LoadDailyReward();
                }
            }
        }

        public void CheckDailyReward()
        {
            StartCoroutine(CRCheckDailyReward());
        }

        IEnumerator CRCheckDailyReward()
        {
            bool newDailyReward = false;

            // These defaults apply only when no day has been saved yet, so a first run with a
            // later server date counts as a new day.
            int recordedYear = PlayerPrefs.GetInt(DAILYREWARDYEAR, 2018);
            int recordedMonth = PlayerPrefs.GetInt(DAILYREWARDMONTH, 9);
            int recordedDay = PlayerPrefs.GetInt(DAILYREWARDDAY, 11);

            // Compares the year, then the month, then the day, each only when the larger units are
            // equal. Example: saved month 3 day 31 and now month 4 day 1 in the same year: the
            // month is greater, so the day resets even though its number is smaller. A date equal
            // to or earlier than the saved one loads saved progress instead.
            if (NowYear == recordedYear)
            {
                newDailyReward = false;

                if (NowMonth == recordedMonth)
                {
                    newDailyReward = false;
                    if (NowDay == recordedDay)
                    {
                        newDailyReward = false;
                    }
                    else if (NowDay > recordedDay)
                    {
                        //reset
                        SaveNewDay();
                        newDailyReward = true;
                    }
                }
                else if (NowMonth > recordedMonth)
                {
                    //reset
                    SaveNewDay();
                    newDailyReward = true;
                }
            }
            else if (NowYear > recordedYear)
            {
                //reset
                SaveNewDay();
                newDailyReward = true;
            }

            if (newDailyReward)
            {
                Reset();
            }
            else
            {
                LoadDailyReward();
            }
            yield return null;
        }

        //오늘자만 리셋
        public void Reset()
        {
            //오늘 코인 저장
            TodayCoins = 0;
            //오늘 다이아몬드 저장
            TodayRainbowDiamonds = 0;

            //오늘 코인 적용
            PlayerPrefs.SetInt(TODAYCOINS, 0);
            //오늘 다이아몬드 적용
            PlayerPrefs.SetInt(TODAYRAINBOWDIAMONDS, 0);

            // Clearing both completion keys marks today's rewards as unpaid in storage; Reset
            // leaves the in-memory PayTodayCoins and PayTodayRainbowDiamonds flags unchanged.
            PlayerPrefs.SetInt(TODAYCONISCOMPLETE, 0);
            PlayerPrefs.SetInt(TODAYRAINBOWDIAMONDSCOMPLETE, 0);

            ////////////// 기록 /////////////
            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                FirebaseManager.Instance.RecordingDailyData();
            }
            ////////////// 기록 /////////////
        }

        /// <summary>
        /// Restores today's counters, using 0 if they were never stored, and turns each stored
        /// completion key into its paid flag; any non-zero value means paid.
        /// </summary>
        public void LoadDailyReward()
        {
            //오늘 코인
            TodayCoins = PlayerPrefs.GetInt(TODAYCOINS, 0);
            //오늘 다이아몬드
            TodayRainbowDiamonds = PlayerPrefs.GetInt(TODAYRAINBOWDIAMONDS, 0);

            if(PlayerPrefs.GetInt(TODAYCONISCOMPLETE) != 0)
            {
                PayTodayCoins = true;
            }
            else
            {
                PayTodayCoins = false;
            }
            if(PlayerPrefs.GetInt(TODAYRAINBOWDIAMONDSCOMPLETE) != 0)
            {
                PayTodayRainbowDiamonds = true;
            }
            else
            {
                PayTodayRainbowDiamonds = false;
            }
        }

        /// <summary>
        /// Saves whatever the Now fields hold as the new recorded date, so it must run after those
        /// fields are filled.
        /// </summary>
        public void SaveNewDay()
        {
            PlayerPrefs.SetInt(DAILYREWARDYEAR, NowYear);//기록 년도 저장
            PlayerPrefs.SetInt(DAILYREWARDMONTH, NowMonth);//기록 월 저장
            PlayerPrefs.SetInt(DAILYREWARDDAY, NowDay);//기록 일 저장

            ////////////// 기록 /////////////
            if(FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                FirebaseManager.Instance.RecordingDailyData();
            }
            ////////////// 기록 /////////////
        }

        /// <summary>
        /// Adds to and saves today's coin count, and every call at or above CompleteCoins tries to
        /// pay the reward. The paid flag limits it to one payout. The reward goes through
        /// CoinManager.AddCoins, which does not call back into this method, so paying does not
        /// loop.
        /// </summary>
        public void AddTodayCoins(int amount)
        {
            TodayCoins += amount;
            PlayerPrefs.SetInt(TODAYCOINS, TodayCoins);
            if(TodayCoins >= CompleteCoins)
            {
                CompleteTodayCoins();
            }

            ////////////////// 기록 /////////////
            if(FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                FirebaseManager.Instance.RecordingDailyData();
            }
            ////////////////// 기록 /////////////
        }

        /// <summary>
        /// Same pattern for diamonds: the goal is CompleteRainbowDiamond, and the payout is a
        /// single diamond through RainbowDiamondManager.
        /// </summary>
        public void AddTodayRainbowDiamonds(int amount)
        {
            TodayRainbowDiamonds += amount;
            PlayerPrefs.SetInt(TODAYRAINBOWDIAMONDS, TodayRainbowDiamonds);
            if(TodayRainbowDiamonds >= CompleteRainbowDiamond)
            {
                CompleteTodayRainbowDiamonds();
            }

            ////////////// 기록 /////////////
            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                FirebaseManager.Instance.RecordingDailyData();
            }
            ////////////// 기록 /////////////
        }

        public void CompleteTodayCoins()
        {
            // Example: with a goal of 500 and today's count going 480, then 530, then 600, the
            // call at 530 pays and sets the flag, and the call at 600 returns here.
            if (PayTodayCoins)
            {
                return;
            }

            // The flag and its PlayerPrefs key are set before paying, so a restart after this
            // point loads the day as already paid.
            PayTodayCoins = true;
            PlayerPrefs.SetInt(TODAYCONISCOMPLETE, 1);

            //보상
            CoinManager.Instance.AddCoins(CompleteCoins);

            ////////////////// 기록 /////////////
            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                FirebaseManager.Instance.RecordingDailyData();
            }
            ////////////////// 기록 /////////////
        }

        public void CompleteTodayRainbowDiamonds()
        {
            if (PayTodayRainbowDiamonds)
            {
                return;
            }

            PayTodayRainbowDiamonds = true;
            PlayerPrefs.SetInt(TODAYRAINBOWDIAMONDSCOMPLETE, 1);

            //보상
            RainbowDiamondManager.Instance.AddRainbowDiamonds(1);

            ////////////// 기록 /////////////
            if (FirebaseManager.Instance.interlockingCompany == InterlockingCompany.Facebook)
            {
                FirebaseManager.Instance.RecordingDailyData();
            }
            ////////////// 기록 /////////////
        }
    }
}
