/*
 * Keeps the game's character roster across scenes and tracks which characters the player owns. It
 * also draws random characters and rolls their level-ups. Ownership and level share one store: a
 * PlayerPrefs integer keyed by each character's englishName, where any value above 0 means owned
 * and the value itself is the level. RefreshCharacterList rebuilds every list from the per-map
 * prefab arrays, first the combined roster and then the owned subsets, and Awake runs it so the
 * lists are filled early. CreateRandomCharacter sets newCharacter and the uniqueCharacter and
 * unlock flags that LevelUpCharacter later reads, so the draw must come before that level-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuasaBex
{
    public class CharacterManager : MonoBehaviour
    {
        //------------------------------// Character Manager //------------------------------//
        public static readonly string CURRENT_CHARACTER_KEY = "QUASABEX_CURRENT_CHARACTER";

        public static readonly string CURRENT_RANDOM_CHARACTER_KEY = "QUASABEX_RANDOM_CURRENT_CHARACTER";

        public static readonly string CHARACTER_CHANGE_KEY = "QUASABEX_CHARACTER_CHANGE";

        /// <summary>
        /// Singleton reference set by the first instance's Awake; later copies destroy themselves
        /// and leave it unchanged.
        /// </summary>
        public static CharacterManager Instance;
        [Header("모든 캐릭터를 생성한다")]
        public bool CreateAllCharacter;
        [Header("현재 캐릭터")]
        public GameObject currentCharacter;
        [Header("캐릭터 리스트 선택 캐릭터")]
        public GameObject chooseCharacter;

        [Header("캐릭터 박스를 열 수 있는 코인의 수")]
        public int numberOfCoinsToOpenChest;

        // 유니크 캐릭터가 나올 확률
        [Header("유니크 캐릭터가 나올 확률")]
        [Range(0.0f, 1.0f)]
        public float uniqueLevelFrequency;

        //캐릭터 리스트
        [Header("전체 캐릭터 리스트")]
        public Total totalCharacter;
        /// <summary>
        /// The owned subset of totalCharacter, rebuilt by TotalGetCharacterList, holding the same
        /// references in the same order.
        /// </summary>
        [Header("보유중인 전체 캐릭터 리스트")]
        public GetTotal getTotalCharacter;

        /// <summary>
        /// Each map object pairs its full normal and unique arrays, set in the Inspector, with
        /// owned lists that RefreshCharacterList fills from those arrays.
        /// </summary>
        [Header("노멀맵 캐릭터 리스트")]
        public NormalMap normalMap;
        [Header("지그재그맵 캐릭터 리스트")]
        public ZigzagMap zigzagMap;
        [Header("4색맵 캐릭터 리스트")]
        public FourColorMap fourColorMap;

        /// <summary>
        /// Result of the last CreateRandomCharacter draw, which LevelUpCharacter reads; it is a
        /// reference taken from one of the character arrays or lists, and nothing is instantiated.
        /// </summary>
        [HideInInspector]
        public GameObject newCharacter;
        /// <summary>
        /// True when the last draw came from a unique pool; LevelUpCharacter uses it to choose
        /// which point type to remove.
        /// </summary>
        [HideInInspector]
        public bool uniqueCharacter;
        /// <summary>
        /// True when the drawn character was already unlocked before the draw, which is the case
        /// that awards points instead of unlocking.
        /// </summary>
        [HideInInspector]
        public bool unlock;
        /// <summary>
        /// Outcome of the last roll from either level-up method.
        /// </summary>
        [HideInInspector]
        public bool charLevelupSuccess;

        /// <summary>
        /// Latch so that ErrorMessage runs on the first Update only and then never again for this
        /// object.
        /// </summary>
        private bool repeat;

        //------------------------------// Method //------------------------------//
        private void Awake()
        {
            // Keeps a single instance alive across scene loads; any later copy is destroyed at
            // once.
            if (Instance)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            // Builds all roster and owned lists from the Inspector arrays and stored levels, so
            // they are filled before this object's Start and Update run.
            RefreshCharacterList();
        }

        private void Start()
        {
            if (CreateAllCharacter)
            {
                // Logs at error level so that the unlock-everything mode stands out in the
                // console.
                Debug.LogError("모든 캐릭터 생성 모드입니다. 꼭 확인하여 출시하세요");
                StartCoroutine(CRCreateAllCharacter());
            }
        }

        private void Update()
        {
            if(!repeat)
            {
                ErrorMessage();

                repeat = true;
            }
        }

        private void ErrorMessage()
        {
            // Checks every normal character and then every unique character in the combined
            // roster, and logs the englishName of each one whose CharacterError() returns true; it
            // changes nothing.
            for (int i = 0; i < totalCharacter.listNormalCharacter.Count; i++)
            {
                Character character = totalCharacter.listNormalCharacter[i].GetComponent<Character>();
                if (character.CharacterError())
                {
                    Debug.LogError(character.englishName + " : Error");
                }
            }
            for (int i = 0; i < totalCharacter.listUniqueCharacter.Count; i++)
            {
                Character character = totalCharacter.listUniqueCharacter[i].GetComponent<Character>();
                if (character.CharacterError())
                {
                    Debug.LogError(character.englishName + " : Error");
                }
            }
        }

        /// <summary>
        /// Marks every character in the combined roster as owned at level 1 by writing 1 under its
        /// englishName key, which overwrites any higher stored level. The owned lists pick up the
        /// change at the next RefreshCharacterList call.
        /// </summary>
        private IEnumerator CRCreateAllCharacter()
        {
            // Waits one frame at a time until the combined normal list has at least one entry.
            while (totalCharacter.listNormalCharacter.Count <= 0)
            {
                yield return null;
            }
            for (int i = 0; i < totalCharacter.listNormalCharacter.Count; i++)
            {
                PlayerPrefs.SetInt(totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName + "", 1);
            }
            for (int i = 0; i < totalCharacter.listUniqueCharacter.Count; i++)
            {
                PlayerPrefs.SetInt(totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName + "", 1);
            }
        }

        /// <summary>
        /// Rebuilds the combined roster by clearing both lists and appending each map's arrays in
        /// the order normal map, zigzag map, four-color map. A prefab placed in two maps is added
        /// twice, and an empty array adds nothing.
        /// </summary>
        public void TotalCharacterList()
        {
            totalCharacter.listNormalCharacter.Clear();
            totalCharacter.listUniqueCharacter.Clear();

            for (int i = 0; i < normalMap.normal.characters.Length; i++)
            {
                totalCharacter.listNormalCharacter.Add(normalMap.normal.characters[i]);
            }
            for (int i = 0; i < normalMap.unique.characters.Length; i++)
            {
                totalCharacter.listUniqueCharacter.Add(normalMap.unique.characters[i]);
            }

            for (int i = 0; i < zigzagMap.normal.characters.Length; i++)
            {
                totalCharacter.listNormalCharacter.Add(zigzagMap.normal.characters[i]);
            }
            for (int i = 0; i < zigzagMap.unique.characters.Length; i++)
            {
                totalCharacter.listUniqueCharacter.Add(zigzagMap.unique.characters[i]);
            }

            for (int i = 0; i < fourColorMap.normal.characters.Length; i++)
            {
                totalCharacter.listNormalCharacter.Add(fourColorMap.normal.characters[i]);
            }
            for (int i = 0; i < fourColorMap.unique.characters.Length; i++)
            {
                totalCharacter.listUniqueCharacter.Add(fourColorMap.unique.characters[i]);
            }
        }

        /// <summary>
        /// Keeps the combined-roster characters whose stored value under their englishName is above
        /// 0. PlayerPrefs.GetInt returns 0 for a missing key, so a character never stored counts as
        /// not owned. It reads totalCharacter, so TotalCharacterList must run first, as
        /// RefreshCharacterList does.
        /// </summary>
        public void TotalGetCharacterList()
        {
            getTotalCharacter.listNormalCharacter.Clear();
            getTotalCharacter.listUniqueCharacter.Clear();

            for (int i = 0; i < totalCharacter.listNormalCharacter.Count; i++)
            {
                if (PlayerPrefs.GetInt(totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName) > 0)
                {
                    getTotalCharacter.listNormalCharacter.Add(totalCharacter.listNormalCharacter[i]);
                }
            }
            for (int i = 0; i < totalCharacter.listUniqueCharacter.Count; i++)
            {
                if (PlayerPrefs.GetInt(totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName) > 0)
                {
                    getTotalCharacter.listUniqueCharacter.Add(totalCharacter.listUniqueCharacter[i]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the lists in dependency order: the combined roster, then the owned roster, then
        /// each map's owned lists. The per-map lists are filtered straight from that map's arrays
        /// with the same above-0 test. They keep the array order and do not depend on the combined
        /// lists. Call this after any change to stored levels so the lists match.
        /// </summary>
        public void RefreshCharacterList()
        {
            //보관중인 리스트
            TotalCharacterList();

            //황득한 리스트
            TotalGetCharacterList();

            //일반 맵
            normalMap.listNormalCharacter.Clear();
            normalMap.listUniqueCharacter.Clear();

            for (int i = 0; i < normalMap.normal.characters.Length; i++)
            {
                if (PlayerPrefs.GetInt(normalMap.normal.characters[i].GetComponent<Character>().englishName) > 0)
                {
                    normalMap.listNormalCharacter.Add(normalMap.normal.characters[i]);
                }
            }
            for (int i = 0; i < normalMap.unique.characters.Length; i++)
            {
                if (PlayerPrefs.GetInt(normalMap.unique.characters[i].GetComponent<Character>().englishName) > 0)
                {
                    normalMap.listUniqueCharacter.Add(normalMap.unique.characters[i]);
                }
            }
            //지그재그 맵
            zigzagMap.listNormalCharacter.Clear();
            zigzagMap.listUniqueCharacter.Clear();

            for (int i = 0; i < zigzagMap.normal.characters.Length; i++)
            {
                if (PlayerPrefs.GetInt(zigzagMap.normal.characters[i].GetComponent<Character>().englishName) > 0)
                {
                    zigzagMap.listNormalCharacter.Add(zigzagMap.normal.characters[i]);
                }
            }
            for (int i = 0; i < zigzagMap.unique.characters.Length; i++)
            {
                if (PlayerPrefs.GetInt(zigzagMap.unique.characters[i].GetComponent<Character>().englishName) > 0)
                {
                    zigzagMap.listUniqueCharacter.Add(zigzagMap.unique.characters[i]);
                }
            }

            //4색 맵
            fourColorMap.listNormalCharacter.Clear();
            fourColorMap.listUniqueCharacter.Clear();

            for (int i = 0; i < fourColorMap.normal.characters.Length; i++)
            {
                if (PlayerPrefs.GetInt(fourColorMap.normal.characters[i].GetComponent<Character>().englishName) > 0)
                {
                    fourColorMap.listNormalCharacter.Add(fourColorMap.normal.characters[i]);
                }
            }
            for (int i = 0; i < fourColorMap.unique.characters.Length; i++)
            {
                if (PlayerPrefs.GetInt(fourColorMap.unique.characters[i].GetComponent<Character>().englishName) > 0)
                {
                    fourColorMap.listUniqueCharacter.Add(fourColorMap.unique.characters[i]);
                }
            }
        }

        /// <summary>
        /// Draws one character and either unlocks it or, if it is already owned, awards points. The
        /// unique chance is uniqueLevelFrequency, multiplied by lv unless free is set, and an lv of
        /// 0 is treated as 1. Example: 0.05 with lv 3 and free false gives 0.15, so a roll of 0.12
        /// draws unique and a roll of 0.2 draws normal. Once the product reaches 1, every draw is
        /// unique. With map true the pool is the current map's full array, chosen by
        /// GameManager.Instance.map; otherwise it is the combined roster.
        /// </summary>
        public void CreateRandomCharacter(bool free, bool map, int lv = 1)
        {
            if (newCharacter != null)
            {
                newCharacter = null;
            }
            if (lv == 0)
            {
                lv = 1;
            }
            // The float overload of Random.Range can return both 0 and 1, and the test below uses
            // <=, so a roll of exactly 0 picks unique even when the chance is 0.
            var randomChance = Random.Range(0.0f, 1.0f);
            var uniqueChance = free ? uniqueLevelFrequency : uniqueLevelFrequency * lv;

            if (randomChance <= uniqueChance)
            {
                // unique character
                var index = 0;

                //맵에 따른 캐릭터 등장
                if (map)
                {
                    switch (GameManager.Instance.map)
                    {
                        case Map.Normal:
                            // Picks uniformly from the whole map array, owned or not; the int
                            // overload of Random.Range excludes the upper bound, so the index
                            // stays inside the array.
                            index = Random.Range(0, normalMap.unique.characters.Length);
                            newCharacter = normalMap.unique.characters[index];
                            break;
                        case Map.Zigzag:
                            index = Random.Range(0, zigzagMap.unique.characters.Length);
                            newCharacter = zigzagMap.unique.characters[index];
                            break;
                        case Map.FourColor:
                            index = Random.Range(0, fourColorMap.unique.characters.Length);
                            newCharacter = fourColorMap.unique.characters[index];
                            break;
                    }
                }
                else
                {
                    index = Random.Range(0, totalCharacter.listUniqueCharacter.Count);
                    newCharacter = totalCharacter.listUniqueCharacter[index];
                }

                // An already unlocked character is a duplicate: unlock becomes true and
                // UNIQUE_POINT points are added. Otherwise the character is unlocked and unlock
                // stays false.
                if (newCharacter.GetComponent<Character>().IsUnlocked)
                {
                    unlock = true;
                    PointManager.Instance.AddPoint(PointManager.Instance.UNIQUE_POINT);
                }
                else
                {
                    unlock = false;
                    newCharacter.GetComponent<Character>().Unlock();
                }

                // Records the pool so that LevelUpCharacter removes the matching point type.
                uniqueCharacter = true;
            }
            else
            {
                // normal character
                var index = 0;

                if (map)
                {
                    switch (GameManager.Instance.map)
                    {
                        case Map.Normal:
                            index = Random.Range(0, normalMap.normal.characters.Length);
                            newCharacter = normalMap.normal.characters[index];
                            break;
                        case Map.Zigzag:
                            index = Random.Range(0, zigzagMap.normal.characters.Length);
                            newCharacter = zigzagMap.normal.characters[index];
                            break;
                        case Map.FourColor:
                            index = Random.Range(0, fourColorMap.normal.characters.Length);
                            newCharacter = fourColorMap.normal.characters[index];
                            break;
                    }
                }
                else
                {
                    index = Random.Range(0, totalCharacter.listNormalCharacter.Count);
                    newCharacter = totalCharacter.listNormalCharacter[index];
                }

                // Same duplicate handling as the unique branch, but it awards NORMAL_POINT.
                if (newCharacter.GetComponent<Character>().IsUnlocked)
                {
                    unlock = true;
                    PointManager.Instance.AddPoint(PointManager.Instance.NORMAL_POINT);
                }
                else
                {
                    unlock = false;
                    newCharacter.GetComponent<Character>().Unlock();
                }

                uniqueCharacter = false;
            }
        }

        /// <summary>
        /// Spends the points the last draw awarded for a duplicate newCharacter, then rolls a
        /// level-up for it. The chance is frequency[level - 1] percent plus a flat 0.1: at level 2
        /// with frequency[1] of 40, that gives 0.4 + 0.1 = 0.5. Success stores level + 1; failure
        /// stores 1, dropping the character back to level 1. It reads newCharacter and
        /// uniqueCharacter, so CreateRandomCharacter must run first.
        /// </summary>
        public void LevelUpCharacter()
        {
            var character = newCharacter.GetComponent<Character>();
            var level = PlayerPrefs.GetInt(character.englishName);

            if (uniqueCharacter)
            {
                PointManager.Instance.RemovePoint(PointManager.Instance.UNIQUE_POINT);
            }
            else
            {
                PointManager.Instance.RemovePoint(PointManager.Instance.NORMAL_POINT);
            }

            var randomChance = Random.Range(0.0f, 1.0f);
            //보물상자 레벨업 확률 : 레벨이랑 상관없이 레벨업 확률 + 10%
            var levelupChance = GameManager.Instance.characterLevelUp.frequency[level - 1] * 0.01f + 0.1f;
            charLevelupSuccess = false;

            if (randomChance <= levelupChance)
            {
                charLevelupSuccess = true;
                Debug.Log("레벨업 성공 (보물상자 레벨업)");
                PlayerPrefs.SetInt(character.englishName, level + 1);
            }
            else
            {
                charLevelupSuccess = false;
                Debug.Log("레벨업 실패 (보물상자 레벨업)");
                PlayerPrefs.SetInt(character.englishName, 1);
            }

            /////////////// 기록 /////////////
            FirebaseManager.Instance.RecordingCharacterData();
            /////////////// 기록 /////////////
        }

        /// <summary>
        /// Rolls a level-up for chooseCharacter. Without gold the chance is frequency[level - 1]
        /// percent; with gold it gets the same flat 0.1 bonus as the chest path. Example: a
        /// frequency of 30 gives 0.3 normally and 0.4 with gold. Success adds one level, failure
        /// resets the level to 1, and no points are removed here.
        /// </summary>
        public void LevelUpCharacterAtList(bool gold)
        {
            var character = chooseCharacter.GetComponent<Character>();
            var level = PlayerPrefs.GetInt(character.englishName);

            var randomChance = Random.Range(0.0f, 1.0f);
            var levelupChance = 0.0f;
            if (!gold)
            {
                levelupChance = GameManager.Instance.characterLevelUp.frequency[level - 1] * 0.01f;
            }
            else
            {
                levelupChance = GameManager.Instance.characterLevelUp.frequency[level - 1] * 0.01f + 0.1f;
            }
            charLevelupSuccess = false;

            if (randomChance <= levelupChance)
            {
                charLevelupSuccess = true;
                Debug.Log("레벨업 성공 (캐릭터 리스트 레벨업)");
                PlayerPrefs.SetInt(character.englishName, level + 1);
            }
            else
            {
                charLevelupSuccess = false;
                Debug.Log("레벨업 실패 (캐릭터 리스트 레벨업)");
                PlayerPrefs.SetInt(character.englishName, 1);
            }

            /////////////// 기록 /////////////
            FirebaseManager.Instance.RecordingCharacterData();
            /////////////// 기록 /////////////

            ////////////////얻는 포인트 변경 > 캐릭터 리스트 들어왔을 때 값 체크
            var totalPoint = 0.0f;
            var plusPoint = 0.0f;

            // Refreshes the two percentage labels from CharacterLevel(), which is read after the
            // new level was stored. Below level 10 the normal card shows the frequency for that
            // level and the gold card adds 10, matching the 0.1 bonus: a frequency of 30 shows
            // "30%" and "40%". From level 10 on, both cards show "Max".
            if (character.CharacterLevel() < 10)
            {
                totalPoint = GameManager.Instance.characterLevelUp.frequency[character.CharacterLevel() - 1];
                plusPoint = GameManager.Instance.characterLevelUp.frequency[character.CharacterLevel() - 1] + 10.0f;

                // Finds the controller by object name each time; if no object with that name is in
                // the scene, the labels are left untouched.
                if(GameObject.Find("UI Controller") != null)
                {
                    UIController uiController = GameObject.Find("UI Controller").gameObject.GetComponent<UIController>();
                    uiController.levelUpFrequencyNormalCard.text = totalPoint.ToString("N0") + "%";
                    uiController.levelUpFrequencyGoldCard.text = plusPoint.ToString("N0") + "%";
                }
            }
            else if (GameObject.Find("UI Controller") != null)
            {
                UIController uiController = GameObject.Find("UI Controller").gameObject.GetComponent<UIController>();
                uiController.levelUpFrequencyNormalCard.text = "Max";
                uiController.levelUpFrequencyGoldCard.text = "Max";
            }
        }

        //------------------------------// Class //------------------------------//
        [System.Serializable]
        public class Total
        {
            /// <summary>
            /// Total holds the combined roster built by TotalCharacterList; GetTotal has the same
            /// shape but holds the owned subset.
            /// </summary>
            public List<GameObject> listNormalCharacter = new List<GameObject>();
            public List<GameObject> listUniqueCharacter = new List<GameObject>();
        }
        [System.Serializable]
        public class GetTotal
        {
            /// <summary>
            /// Owned subset, filled by TotalGetCharacterList.
            /// </summary>
            public List<GameObject> listNormalCharacter = new List<GameObject>();
            public List<GameObject> listUniqueCharacter = new List<GameObject>();
        }
        [System.Serializable]
        public class NormalMap
        {
            //전체 캐릭터
            [Header("전체 캐릭터 리스트")]
            public Characters normal;
            /// <summary>
            /// One of the pools CreateRandomCharacter draws from when the unique roll succeeds on
            /// this map.
            /// </summary>
            public Characters unique;

            //현재 가지고 있는 캐릭터										
            [Header("보유 중인 캐릭터")]
            public List<GameObject> listNormalCharacter = new List<GameObject>();
            /// <summary>
            /// Owned lists, filled by RefreshCharacterList from the two arrays above.
            /// </summary>
            public List<GameObject> listUniqueCharacter = new List<GameObject>();
        }
        [System.Serializable]
        public class ZigzagMap
        {
            //전체 캐릭터
            [Header("전체 캐릭터 리스트")]
            public Characters normal;
            /// <summary>
            /// Same layout as NormalMap, drawn from when GameManager.Instance.map is Map.Zigzag.
            /// </summary>
            public Characters unique;

            //현재 가지고 있는 캐릭터
            [Header("보유 중인 캐릭터")]
            public List<GameObject> listNormalCharacter = new List<GameObject>();
            public List<GameObject> listUniqueCharacter = new List<GameObject>();
        }
        [System.Serializable]
        public class FourColorMap
        {
            //전체 캐릭터
            [Header("전체 캐릭터 리스트")]
            public Characters normal;
            /// <summary>
            /// Same layout again, drawn from when GameManager.Instance.map is Map.FourColor.
            /// </summary>
            public Characters unique;

            //현재 가지고 있는 캐릭터
            [Header("보유 중인 캐릭터")]
            public List<GameObject> listNormalCharacter = new List<GameObject>();
            public List<GameObject> listUniqueCharacter = new List<GameObject>();
        }
        [System.Serializable]
        public class Characters
        {
            /// <summary>
            /// Wraps a single array so each map can hold separate normal and unique arrays as
            /// serializable fields.
            /// </summary>
            public GameObject[] characters;
        }
    }
}
