/*
 * Signs the device in through Facebook and then Firebase Auth, and copies PlayerPrefs values to
 * and from the Realtime Database. AuthenticationFacebook runs FB.Init if needed, then
 * LogInFacebook, which turns the Facebook token into a credential for the CRSignInFirebase
 * coroutine; success stores the Firebase user and raises inFirebase. The four Recording methods
 * each push one category when CanRecord allows. SaveAllData pushes all four together, and
 * LoadUserData writes the cloud values into PlayerPrefs and has the managers reread them. The user
 * field and the saving and loading flags are the state these paths share.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;

namespace QuasaBex
{
    /// <summary>
    /// Singleton for the Facebook-linked cloud save. The link is kept in PlayerPrefs; signing in goes
    /// Facebook first, then Firebase Auth with the Facebook token. Saved data lives in the Realtime
    /// Database under users/{user id}/item, daily, character and score, one PlayerPrefs key per child.
    /// </summary>
    public class FirebaseManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; any later copy destroys itself, so callers always reach the one
        /// kept across scene loads.
        /// </summary>
        public static FirebaseManager Instance;

        public static readonly string FACEBOOK_AUTHENTICATION_ID_KEY = "QUASABEX_FACEBOOK_AUTHENTICATION_ID";

        /// <summary>
        /// Int keys of the item record. Coin, point and diamond keys are the managers' own.
        /// </summary>
        public static readonly string[] ITEM_KEYS = { "COINS", "POINTS", "RAINBOWDIAMONDS", "UNIQUE CHANGER", "NORMAL CHANGER", "NORMAL CARD", "GOLD CARD", "POPGUN" };

        [Header("연동된 회사")]
        public InterlockingCompany interlockingCompany;
        [Header("현재 연동 중")]
        public CurrentInterlocking currentInterlocking;

        /// <summary>
        /// inFirebase: signed in to Firebase. inUnityPlayer: playing unlinked (set by the Launcher),
        /// nothing is recorded. saving and loading are raised by the caller and cleared here when done.
        /// </summary>
        [HideInInspector] public bool inFirebase;
        [HideInInspector] public bool inUnityPlayer;
        [HideInInspector] public bool saving;
        [HideInInspector] public bool loading;

        /// <summary>
        /// Null until CRSignInFirebase succeeds; UserReference dereferences it, and each path that
        /// calls UserReference first checks that it is set.
        /// </summary>
        private FirebaseUser user;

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

        /// <summary>
        /// A saved Facebook authentication ID means this device is linked to Facebook.
        /// </summary>
        public void CheckFacebookAuthenticationID()
        {
            // A key that was never set reads as empty here, so a device that never finished a
            // sign-in gets None.
            if (PlayerPrefs.GetString(FACEBOOK_AUTHENTICATION_ID_KEY) != string.Empty)
            {
                interlockingCompany = InterlockingCompany.Facebook;
            }
            else
            {
                interlockingCompany = InterlockingCompany.None;
            }
        }

        #region 인증
        public void AuthenticationFacebook()
        {
            if (FB.IsInitialized)
            {
                LogInFacebook();
            }
            else
            {
                // FB.Init runs the callback once initialization completes, so the login starts
                // only after it.
                FB.Init(LogInFacebook);
            }
        }

        private void LogInFacebook()
        {
            FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" }, result =>
            {
                // On an error, a cancel or a missing token, the method returns with
                // currentInterlocking and interlockingCompany unchanged.
                if (result.Error != null || result.Cancelled || result.AccessToken == null)
                {
                    Debug.LogError("페이스북 로그인 실패 : " + result.Error);
                    return;
                }
                // Set before Firebase sign-in finishes, so it stays ingFacebook even when that
                // sign-in fails.
                currentInterlocking = CurrentInterlocking.ingFacebook;
                StartCoroutine(CRSignInFirebase(FacebookAuthProvider.GetCredential(result.AccessToken.TokenString)));
            });
        }

        private IEnumerator CRSignInFirebase(Credential credential)
        {
            Task<FirebaseUser> task = FirebaseAuth.DefaultInstance.SignInWithCredential(credential);
            // The task is polled once a frame, so the code after the loop runs in the coroutine
            // rather than in a task continuation.
            while (!task.IsCompleted)
            {
                yield return null;
            }
            // On failure, user and inFirebase stay as they were.
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.LogError("파이어베이스 인증 실패 : " + task.Exception);
                yield break;
            }
            user = task.Result;
            // The link is kept, so the next launch signs in again.
            PlayerPrefs.SetString(FACEBOOK_AUTHENTICATION_ID_KEY, user.UserId);
            interlockingCompany = InterlockingCompany.Facebook;
            inFirebase = true;
        }
        #endregion

        #region 기록
        private DatabaseReference UserReference()
        {
            return FirebaseDatabase.DefaultInstance.RootReference.Child("users").Child(user.UserId);
        }

        /// <summary>
        /// Records go out only for a signed-in, linked player, and never while a load is writing the
        /// cloud values back into PlayerPrefs.
        /// </summary>
        private bool CanRecord()
        {
            // Example: signed in and linked with a user, but loading raised, gives false, and no
            // Recording call sends anything until CRLoadUserData clears loading.
            return inFirebase && !inUnityPlayer && !loading && user != null;
        }

        /// <summary>
        /// The int PlayerPrefs values of those keys, by key.
        /// </summary>
        private Dictionary<string, object> IntData(params string[] keys)
        {
            var data = new Dictionary<string, object>();
            foreach (string key in keys)
            {
                // GetInt gives 0 for a key that was never set, so every listed key is sent, even
                // one never written.
                data[key] = PlayerPrefs.GetInt(key);
            }
            return data;
        }

        private Dictionary<string, object> ItemData()
        {
            return IntData(ITEM_KEYS);
        }

        private Dictionary<string, object> DailyData()
        {
            // These seven keys are sent under their own names, and CRLoadUserData later uses those
            // names unchanged as PlayerPrefs keys.
            return IntData(DailyRewardManager.TODAYCOINS, DailyRewardManager.TODAYRAINBOWDIAMONDS, DailyRewardManager.TODAYCONISCOMPLETE, DailyRewardManager.TODAYRAINBOWDIAMONDSCOMPLETE, DailyRewardManager.DAILYREWARDYEAR, DailyRewardManager.DAILYREWARDMONTH, DailyRewardManager.DAILYREWARDDAY);
        }

        /// <summary>
        /// Every known character's level (0 when not owned), and the chosen and random current ones.
        /// </summary>
        private Dictionary<string, object> CharacterData()
        {
            var data = new Dictionary<string, object>();
            if (CharacterManager.Instance)
            {
                // Levels are keyed by englishName, so a name that appears twice keeps the last
                // value read; without a CharacterManager only the two current-character keys are
                // sent.
                foreach (var list in new[] { CharacterManager.Instance.totalCharacter.listNormalCharacter, CharacterManager.Instance.totalCharacter.listUniqueCharacter })
                {
                    foreach (GameObject character in list)
                    {
                        string englishName = character.GetComponent<Character>().englishName;
                        data[englishName] = PlayerPrefs.GetInt(englishName);
                    }
                }
            }
            data[CharacterManager.CURRENT_CHARACTER_KEY] = PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY);
            data[CharacterManager.CURRENT_RANDOM_CHARACTER_KEY] = PlayerPrefs.GetString(CharacterManager.CURRENT_RANDOM_CHARACTER_KEY);
            return data;
        }

        private Dictionary<string, object> ScoreData()
        {
            return IntData(ScoreManager.NORMAL_HIGHSCORE, ScoreManager.ZIGZAG_HIGHSCORE, ScoreManager.FOURCOLOR_HIGHSCORE);
        }

        public void RecordingItemData()
        {
            // The returned task is not waited on, and its outcome is not checked here.
            if (CanRecord()) UserReference().Child("item").SetValueAsync(ItemData());
        }

        public void RecordingDailyData()
        {
            if (CanRecord()) UserReference().Child("daily").SetValueAsync(DailyData());
        }

        public void RecordingCharacterData()
        {
            if (CanRecord()) UserReference().Child("character").SetValueAsync(CharacterData());
        }

        public void RecordingScoreData()
        {
            if (CanRecord()) UserReference().Child("score").SetValueAsync(ScoreData());
        }
        #endregion

        #region 저장 / 불러오기
        public void SaveAllData()
        {
            StartCoroutine(CRSaveAllData());
        }

        private IEnumerator CRSaveAllData()
        {
            // Unlike the Recording methods, this checks only user, not inFirebase, inUnityPlayer
            // or loading; without a user nothing is sent, but saving is still cleared.
            if (user != null)
            {
                DatabaseReference reference = UserReference();
                // All four writes start at once, and each replaces its whole child node.
                Task[] tasks =
                {
                    reference.Child("item").SetValueAsync(ItemData()),
                    reference.Child("daily").SetValueAsync(DailyData()),
                    reference.Child("character").SetValueAsync(CharacterData()),
                    reference.Child("score").SetValueAsync(ScoreData()),
                };
                // WhenAll completes once all four are done, and it is faulted if any of them
                // failed.
                Task all = Task.WhenAll(tasks);
                while (!all.IsCompleted)
                {
                    yield return null;
                }
                if (all.IsFaulted)
                {
                    Debug.LogError("데이터 저장 실패 : " + all.Exception);
                }
            }
            saving = false;
        }

        public void LoadUserData()
        {
            StartCoroutine(CRLoadUserData());
        }

        /// <summary>
        /// Writes every saved value back into PlayerPrefs (strings as strings, numbers as ints), then
        /// has the managers reread them.
        /// </summary>
        private IEnumerator CRLoadUserData()
        {
            if (user != null)
            {
                // Fetches the whole user node, with categories as children and values as
                // grandchildren.
                Task<DataSnapshot> task = UserReference().GetValueAsync();
                while (!task.IsCompleted)
                {
                    yield return null;
                }
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogError("데이터 불러오기 실패 : " + task.Exception);
                }
                else if (!task.Result.Exists)
                {
                    Debug.LogWarning("저장된 데이터가 없습니다");
                }
                else
                {
                    // The category name is dropped, so a key found under two categories ends with
                    // the value read last.
                    foreach (DataSnapshot category in task.Result.Children)
                    {
                        foreach (DataSnapshot value in category.Children)
                        {
                            // A string stays a string; anything else goes through Convert.ToInt32,
                            // which rounds a fraction to the nearest even integer (2.5 becomes 2)
                            // and throws on a value beyond the int range.
                            if (value.Value is string)
                            {
                                PlayerPrefs.SetString(value.Key, (string)value.Value);
                            }
                            else
                            {
                                PlayerPrefs.SetInt(value.Key, System.Convert.ToInt32(value.Value));
                            }
                        }
                    }
                    // Managers reread only after a load that succeeded and found data; a failed or
                    // empty load leaves them as they were.
                    if (CoinManager.Instance) CoinManager.Instance.Reset();
                    if (PointManager.Instance) PointManager.Instance.Reset();
                    if (ItemManager.Instance) ItemManager.Instance.Reset();
                    if (RainbowDiamondManager.Instance) RainbowDiamondManager.Instance.Reset();
                    if (ScoreManager.Instance) ScoreManager.Instance.Reset();
                    if (CharacterManager.Instance) CharacterManager.Instance.RefreshCharacterList();
                }
            }
            // Cleared on every path, including no user, a failed fetch and missing data, so
            // CanRecord can allow records again.
            loading = false;
        }
        #endregion
    }
}
