/*
 * Builds and runs a 3D character-selection screen made of two horizontal carousels: one of
 * category prefabs, and one of the characters in the chosen category. Start merges each map's
 * normal and unique prefabs into per-category lists. After that, UIController events rebuild the
 * carousels, choose a character, or play the leveling effects. While the list is open, two
 * coroutines read the same mouse input, split by screen height. They move every item by swipe
 * speed and, on release, slide the item nearest the center onto it. The character coroutine also
 * refreshes the name, level, lock state and button colors every frame from the centered character
 * and PlayerPrefs, and a category snap rebuilds the character carousel and swaps the background
 * environment through a shared flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuasaBex
{
    public class CharactersController : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key that holds the englishName of the chosen character. ChooseCharacter
        /// writes it, and the scroller compares against it each frame to highlight the choose
        /// button and show the notice.
        /// </summary>
        public static readonly string CURRENT_CHARACTER_KEY = "QUASABEX_CURRENT_CHARACTER";

        /// <summary>
        /// Serializable so the prefab list is editable in the Inspector. OrganizeByCategory only
        /// appends to it, so any prefabs assigned in the Inspector stay in front of the appended
        /// ones and shift every index.
        /// </summary>
        [System.Serializable]
        public class Characters
        {
            public List<GameObject> characters = new List<GameObject>();
        }
        /// <summary>
        /// Category prefabs in carousel order; CreateCategorys spawns one instance per entry.
        /// CRDisplayAmount reads the spawned instances by position: index 0 when the centered
        /// category is "Normal", 1 for "Zigzag" and 2 for anything else.
        /// </summary>
        public GameObject[] categorys;
        /// <summary>
        /// Per-category prefab lists filled at Start from CharacterManager's maps. CreateCharacters
        /// picks one of them by exact category name.
        /// </summary>
        public Characters normal;
        public Characters zigzag;
        public Characters fourColor;
        /// <summary>
        /// World position of the centered category; the other category instances are laid out
        /// cgspace apart along x from here.
        /// </summary>
        public Vector3 cgcenterPoint;

        /// <summary>
        /// Category instance that sits at the center. It is set by CreateCategorys and replaced by
        /// the nearest instance after each category swipe, and the category scroller reads it every
        /// frame.
        /// </summary>
        private GameObject currentCategory;

        [Header("Category config")]
        public float cgminScale = 1.0f;
        public float cgmaxScale = 1.5f;
        public float cgspace = 8f;

        public float cgswipeThresholdX = 5.0f;
        public float cgswipeThresholdY = 50.0f;

        public float cgrotateSpeed = 30f;

        public float cgsnapTime = 0.3f;
        public float cgresetRotateSpeed = 180f;

        [Range(0.1f, 1.0f)]
        public float cgscrollSpeedFactor = 0.25f;

        public Vector3 cgoriginalScale = Vector3.one;
        public Vector3 cgoriginalRotation = Vector3.zero;

        [Header("Scroller config")]
        public float minScale = 1.0f;
        public float maxScale = 1.5f;
        public float characterSpace = 3f;
        public float moveForwardAmount = 2.0f;

        /// <summary>
        /// A drag frame counts as a swipe only when horizontal movement is at least swipeThresholdX
        /// pixels and vertical movement is at most swipeThresholdY. The category scroller uses
        /// these same values.
        /// </summary>
        public float swipeThresholdX = 5.0f;
        public float swipeThresholdY = 50.0f;

        public float rotateSpeed = 30f;

        /// <summary>
        /// snapTime is how many seconds a snap takes whatever its distance, and both snap
        /// coroutines use it. resetRotateSpeed is in degrees per second and applies when a spinning
        /// character eases back to originalRotation.
        /// </summary>
        public float snapTime = 0.3f;
        public float resetRotateSpeed = 180f;

        [Range(0.1f, 1.0f)]
        public float scrollSpeedFactor = 0.25f;

        /// <summary>
        /// Spawned characters start at originalScale and at the euler rotation in originalRotation.
        /// Every scale factor is multiplied onto originalScale, and rotation resets aim back at
        /// originalRotation.
        /// </summary>
        public Vector3 originalScale = Vector3.one;
        public Vector3 originalRotation = Vector3.zero;

        public Vector3 centerPoint;

        /// <summary>
        /// Containers whose children are destroyed and re-created on every rebuild. The spawned
        /// instances are parented here after they are positioned.
        /// </summary>
        public GameObject parentCharacters;
        public GameObject parentCategorys;

        public GameObject chooseButton;
        public GameObject charListNotice;
        public GameObject environment;
        public GameObject levelUpButton;

        public TextMesh characterName;
        public TextMesh characterNote;
        public TextMesh characterLevel;

        public Text levelUpLv;
        public Text levelUpCharacterName;
        public Text levelUpCharacterInfo;

        public GameObject levelingParent;
        public GameObject levelingParticle;

        public GameObject successOrFail;
        public GameObject levelingSuccess;
        public GameObject levelingFail;

        [Header("UI stuff")]
        public Color lockColor = Color.black;
        public GameObject upper;
        public Text amountText;

        /// <summary>
        /// Holds the single character copy shown on the level-up panel; LevelUp clears it and
        /// refills it.
        /// </summary>
        public GameObject character;

        [HideInInspector]
        public bool OnControl = true;

        /// <summary>
        /// Read from GameManager on every call. Used for unique characters' names, and for level
        /// and note text at level 10 or above.
        /// </summary>
        public Color UniqueColor()
        {
            return GameManager.Instance.uniqueColor;
        }

        /// <summary>
        /// Spawned instances in prefab order. At creation, entry i sits at (i minus the centered
        /// index) times the spacing from its center point, so list order matches left-to-right
        /// order.
        /// </summary>
        private List<GameObject> listCategory = new List<GameObject>();
        private List<GameObject> listCharacter = new List<GameObject>();
        /// <summary>
        /// Centered character instance. Each swipe release sets it to the nearest one and each
        /// rebuild resets it, and the per-frame UI reads its Character component.
        /// </summary>
        public GameObject currentCharacter;
        /// <summary>
        /// The character that was centered before the latest swipe release. SnapAndRotate restarts
        /// the spin only when the new centered character differs from it or the spin had stopped.
        /// </summary>
        private GameObject lastCurrentCharacter;

        /// <summary>
        /// Character data shown in the panel. It is first taken from CharacterManager's current
        /// character, then overwritten every frame from currentCharacter, and ChooseCharacter reads
        /// whichever value it holds.
        /// </summary>
        private Character currentCharData;

        /// <summary>
        /// Kept as an IEnumerator so that StopCoroutine can stop this exact spin instance later.
        /// </summary>
        private IEnumerator rotateCoroutine;
        /// <summary>
        /// Swipe samples shared by both scroller coroutines. Each qualifying drag frame moves the
        /// start sample up to the latest one, so speed is measured frame to frame rather than from
        /// the press.
        /// </summary>
        private Vector3 startPos;
        private Vector3 endPos;
        private float startTime;
        private float endTime;

        private bool isCurrentCharacterRotating = false;
        /// <summary>
        /// Set once a drag crosses the swipe thresholds. A release snaps only when this is true, so
        /// a plain tap does not snap.
        /// </summary>
        private bool hasMoved = false;
        private Coroutine snapRoutine, categorySnapRoutine;   // the running snaps, stopped when a new swipe snaps again
        /// <summary>
        /// Set when a category snap starts and cleared by CRCategoryScroller, which swaps the
        /// environment once in response.
        /// </summary>
        private bool hasScroll = false;

        [HideInInspector]
        public bool openedCharacterList = false;

        /// <summary>
        /// Index of the centered item in listCharacter. deltaIndex is the signed offset from it
        /// that is used to space the items.
        /// </summary>
        private int currentCharacterIndex;
        private int deltaIndex;

        private int currentCategoryIndex;
        private int categoryDeltaIndex;

        void Start()
        {
            // OrganizeByCategory runs once here, and its lists are never cleared afterwards.
            OrganizeByCategory();
        }

        void OnEnable()
        {
            // Multicast delegates run in subscription order, so NewCharacterList rebuilds the
            // categories before the characters, which is the order CRDisplayAmount relies on. The
            // static events keep a reference to this object, which is why OnDisable removes every
            // handler.
            UIController.NewCharacterList += CreateCategorys;
            UIController.NewCharacterList += CreateCharacters;
            UIController.ChooseCharacter += ChooseCharacter;

            UIController.LevelUp += LevelUp;

            UIController.StartCharacterLevelingAtList += StartCharacterLeveling;
            UIController.EndCharacterLevelingAtList += EndCharacterLeveling;
        }

        void OnDisable()
        {
            UIController.NewCharacterList -= CreateCategorys;
            UIController.NewCharacterList -= CreateCharacters;
            UIController.ChooseCharacter -= ChooseCharacter;

            UIController.LevelUp -= LevelUp;

            UIController.StartCharacterLevelingAtList -= StartCharacterLeveling;
            UIController.EndCharacterLevelingAtList -= EndCharacterLeveling;
        }

        private void OrganizeByCategory()
        {
            // For each of the three maps, normal prefabs are appended before unique ones, so
            // unique characters sit to the right of the normal ones in that category's carousel.
            for (int i = 0; i < CharacterManager.Instance.normalMap.normal.characters.Length; i++)
            {
                normal.characters.Add(CharacterManager.Instance.normalMap.normal.characters[i]);
            }

            for (int i = 0; i < CharacterManager.Instance.normalMap.unique.characters.Length; i++)
            {
                normal.characters.Add(CharacterManager.Instance.normalMap.unique.characters[i]);
            }

            for (int i = 0; i < CharacterManager.Instance.zigzagMap.normal.characters.Length; i++)
            {
                zigzag.characters.Add(CharacterManager.Instance.zigzagMap.normal.characters[i]);
            }

            for (int i = 0; i < CharacterManager.Instance.zigzagMap.unique.characters.Length; i++)
            {
                zigzag.characters.Add(CharacterManager.Instance.zigzagMap.unique.characters[i]);
            }

            for (int i = 0; i < CharacterManager.Instance.fourColorMap.normal.characters.Length; i++)
            {
                fourColor.characters.Add(CharacterManager.Instance.fourColorMap.normal.characters[i]);
            }

            for (int i = 0; i < CharacterManager.Instance.fourColorMap.unique.characters.Length; i++)
            {
                fourColor.characters.Add(CharacterManager.Instance.fourColorMap.unique.characters[i]);
            }
        }

        public void CreateCategorys(string categoryName)
        {
            // Rebuilds the category carousel centered on categoryName, then loads that category's
            // background. If no name matches, currentCategoryIndex keeps its previous value, which
            // is 0 the first time.
            listCategory.Clear();

            // Destroy takes effect at the end of the frame, so the old instances still exist
            // briefly; listCategory was cleared first, so nothing here refers to them any more.
            foreach (Transform child in parentCategorys.transform)
            {
                Destroy(child.gameObject);
            }

            for (int i = 0; i < categorys.Length; i++)
            {
                // When several entries share the name, the last match wins.
                if (categorys[i].GetComponent<CategoryController>().categoryName == categoryName)
                {
                    currentCategoryIndex = i;
                    currentCategoryIndex = Mathf.Clamp(currentCategoryIndex, 0, categorys.Length - 1);
                }
            }

            for (int i = 0; i < categorys.Length; i++)
            {
                // With three categories, centered index 1 and cgspace 8, the instances land at x
                // offsets -8, 0 and +8.
                categoryDeltaIndex = i - currentCategoryIndex;

                GameObject categoryInstance = Instantiate(categorys[i], cgcenterPoint, Quaternion.Euler(cgoriginalRotation.x, cgoriginalRotation.y, cgoriginalRotation.z));

                listCategory.Add(categoryInstance);

                categoryInstance.transform.localScale = cgoriginalScale;

                // Character spacing.
                categoryInstance.transform.position = cgcenterPoint + new Vector3(categoryDeltaIndex * cgspace, 0.0f, 0.0f);

                categoryInstance.transform.SetParent(parentCategorys.transform);
            }

            // The centered category is shown at full cgmaxScale and pushed forward by
            // moveForwardAmount. CategoryMoveAndScale sets z back to cgcenterPoint.z whenever it
            // moves items, so this forward offset lasts only until the first category swipe.
            currentCategory = listCategory[currentCategoryIndex];
            currentCategory.transform.localScale = cgmaxScale * cgoriginalScale;
            currentCategory.transform.position += moveForwardAmount * Vector3.forward;
            CategoryController categoryData = currentCategory.GetComponent<CategoryController>();

            // Check for Category Environment
            GameObject envi = null;
            // The old environment is removed before the one for the centered category is spawned.
            // A category name other than the three cases leaves the environment empty.
            foreach (Transform child in environment.transform)
            {
                Destroy(child.gameObject);
            }

            switch (categoryData.categoryName)
            {
                case "Normal":
                    envi = Instantiate(GameManager.Instance.normal.charListEnvironment, Vector3.zero, Quaternion.identity);
                    envi.transform.SetParent(environment.transform);
                    envi.transform.localPosition = Vector3.zero;
                    envi.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    break;
                case "Zigzag":
                    envi = Instantiate(GameManager.Instance.zigzag.charListEnvironment, Vector3.zero, Quaternion.identity);
                    envi.transform.SetParent(environment.transform);
                    envi.transform.localPosition = Vector3.zero;
                    envi.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    break;
                case "FourColor":
                    envi = Instantiate(GameManager.Instance.fourColor.charListEnvironment, Vector3.zero, Quaternion.identity);
                    envi.transform.SetParent(environment.transform);
                    envi.transform.localPosition = Vector3.zero;
                    envi.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    break;

            }
        }

        // Create Characters by Category. First Init in mainMenu. Then clean Up before Init
        public void CreateCharacters(string categoryName)
        {
            // The player's current character from CharacterManager is centered when it belongs to
            // the category. Otherwise currentCharacterIndex keeps its prior value, which
            // CategorySnapAndRotate sets to 0 before calling.
            listCharacter.Clear();

            foreach (Transform child in parentCharacters.transform)
            {
                Destroy(child.gameObject);
            }

            currentCharData = CharacterManager.Instance.currentCharacter.GetComponent<Character>();

            // The three branches differ only in the source list and the header color. For any
            // other name no characters are spawned, listCharacter stays empty, and indexing it
            // after the branches throws.
            if (categoryName == "Normal")
            {
                upper.GetComponent<SpriteRenderer>().color = GameManager.Instance.normal.mapColor;
                for (int i = 0; i < normal.characters.Count; i++)
                {
                    if (currentCharData.englishName == normal.characters[i].GetComponent<Character>().englishName)
                    {
                        currentCharacterIndex = i;
                        currentCharacterIndex = Mathf.Clamp(currentCharacterIndex, 0, normal.characters.Count - 1);
                    }
                }

                for (int i = 0; i < normal.characters.Count; i++)
                {
                    // With five characters, centered index 2 and characterSpace 3, the instances
                    // land at x offsets -6, -3, 0, 3 and 6.
                    deltaIndex = i - currentCharacterIndex;

                    GameObject characterInstance = Instantiate(normal.characters[i], centerPoint, Quaternion.Euler(originalRotation.x, originalRotation.y, originalRotation.z));
                    Character data = characterInstance.GetComponent<Character>();
                    listCharacter.Add(characterInstance);

                    characterInstance.transform.localScale = originalScale;

                    // Character spacing.
                    characterInstance.transform.position = centerPoint + new Vector3(deltaIndex * characterSpace, 0.0f, 0.0f);

                    // Setting Unlock Color
                    Renderer rend = characterInstance.GetComponent<Renderer>();
                    // Unlocked characters get a white material tint and locked ones get lockColor,
                    // through the shader's "_Color" property.
                    if (data.IsUnlocked)
                    {
                        rend.material.SetColor("_Color", Color.white);
                    }
                    else
                    {
                        rend.material.SetColor("_Color", lockColor);
                    }

                    characterInstance.transform.SetParent(parentCharacters.transform);

                    // Enforce Level Display
                    GameObject lv = null;
                    // Level badge thresholds: level 10 and above, 8 to 9, 5 to 7, and 2 to 4 each
                    // get their own particle, while levels 0 and 1 get none. For example, level 6
                    // gets the level5 effect.
                    if (data.CharacterLevel() >= 10)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level10, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 8)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level8, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 5)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level5, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 2)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level2, Vector3.zero, Quaternion.identity);
                    }
                    else
                    {
                        lv = null;
                    }

                    if (lv != null)
                    {
                        lv.transform.SetParent(characterInstance.transform); // 주인공 발 밑에 레벨이펙트
                        // Local scale and position are reset after parenting so the effect sits at
                        // the character's origin at unit scale.
                        lv.transform.localScale = Vector3.one;
                        lv.transform.localPosition = Vector3.zero;
                    }
                }
            }
            else if (categoryName == "Zigzag")
            {
                upper.GetComponent<SpriteRenderer>().color = GameManager.Instance.zigzag.mapColor;
                for (int i = 0; i < zigzag.characters.Count; i++)
                {
                    if (currentCharData.englishName == zigzag.characters[i].GetComponent<Character>().englishName)
                    {
                        currentCharacterIndex = i;
                        currentCharacterIndex = Mathf.Clamp(currentCharacterIndex, 0, zigzag.characters.Count - 1);
                    }
                }

                for (int i = 0; i < zigzag.characters.Count; i++)
                {
                    deltaIndex = i - currentCharacterIndex;

                    GameObject characterInstance = Instantiate(zigzag.characters[i], centerPoint, Quaternion.Euler(originalRotation.x, originalRotation.y, originalRotation.z));
                    Character data = characterInstance.GetComponent<Character>();
                    listCharacter.Add(characterInstance);

                    characterInstance.transform.localScale = originalScale;

                    // Character spacing.
                    characterInstance.transform.position = centerPoint + new Vector3(deltaIndex * characterSpace, 0.0f, 0.0f);

                    // Setting Unlock Color
                    Renderer rend = characterInstance.GetComponent<Renderer>();
                    if (data.IsUnlocked)
                    {
                        rend.material.SetColor("_Color", Color.white);
                    }
                    else
                    {
                        rend.material.SetColor("_Color", lockColor);
                    }

                    // The parent is first set to this controller and then changed to
                    // parentCharacters; the second assignment is the one that stays.
                    characterInstance.transform.parent = transform;
                    characterInstance.transform.SetParent(parentCharacters.transform);

                    // Enforce Level Display
                    GameObject lv = null;
                    if (data.CharacterLevel() >= 10)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level10, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 8)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level8, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 5)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level5, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 2)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level2, Vector3.zero, Quaternion.identity);
                    }
                    else
                    {
                        lv = null;
                    }

                    if (lv != null)
                    {
                        lv.transform.SetParent(characterInstance.transform); // 주인공 발 밑에 레벨이펙트
                        lv.transform.localScale = Vector3.one;
                        lv.transform.localPosition = Vector3.zero;
                    }
                }
            }
            else if (categoryName == "FourColor")
            {
                upper.GetComponent<SpriteRenderer>().color = GameManager.Instance.fourColor.mapColor;
                for (int i = 0; i < fourColor.characters.Count; i++)
                {
                    if (currentCharData.englishName == fourColor.characters[i].GetComponent<Character>().englishName)
                    {
                        currentCharacterIndex = i;
                        currentCharacterIndex = Mathf.Clamp(currentCharacterIndex, 0, fourColor.characters.Count - 1);
                    }
                }

                for (int i = 0; i < fourColor.characters.Count; i++)
                {
                    deltaIndex = i - currentCharacterIndex;

                    GameObject characterInstance = Instantiate(fourColor.characters[i], centerPoint, Quaternion.Euler(originalRotation.x, originalRotation.y, originalRotation.z));
                    Character data = characterInstance.GetComponent<Character>();
                    listCharacter.Add(characterInstance);

                    characterInstance.transform.localScale = originalScale;

                    // Character spacing.
                    characterInstance.transform.position = centerPoint + new Vector3(deltaIndex * characterSpace, 0.0f, 0.0f);

                    // Setting Unlock Color
                    Renderer rend = characterInstance.GetComponent<Renderer>();
                    if (data.IsUnlocked)
                    {
                        rend.material.SetColor("_Color", Color.white);
                    }
                    else
                    {
                        rend.material.SetColor("_Color", lockColor);
                    }

                    characterInstance.transform.parent = transform;
                    characterInstance.transform.SetParent(parentCharacters.transform);

                    // Enforce Level Display
                    GameObject lv = null;
                    if (data.CharacterLevel() >= 10)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level10, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 8)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level8, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 5)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level5, Vector3.zero, Quaternion.identity);
                    }
                    else if (data.CharacterLevel() >= 2)
                    {
                        lv = Instantiate(GameManager.Instance.levelParticle.level2, Vector3.zero, Quaternion.identity);
                    }
                    else
                    {
                        lv = null;
                    }

                    if (lv != null)
                    {
                        lv.transform.SetParent(characterInstance.transform); // 주인공 발 밑에 레벨이펙트
                        lv.transform.localScale = Vector3.one;
                        lv.transform.localPosition = Vector3.zero;
                    }
                }
            }

            // The centered character gets maxScale and a +z push of moveForwardAmount. This
            // matches what MoveAndScale gives at distance 0, where t is 1.
            currentCharacter = listCharacter[currentCharacterIndex];
            currentCharacter.transform.localScale = maxScale * originalScale;
            currentCharacter.transform.position += moveForwardAmount * Vector3.forward;

            // Cleared because the instance it pointed to belonged to the carousel that was just
            // destroyed.
            lastCurrentCharacter = null;
            StartRotateCurrentCharacter();

            // Every rebuild starts another CRDisplayAmount, which ends after writing the text
            // once.
            StartCoroutine(CRDisplayAmount());
        }

        IEnumerator CRDisplayAmount()
        {
            // Polls each frame until the first category instance reports that its amounts are
            // ready, then writes "amount / total" for the centered category. For amount 3 and
            // total 10 the text is "3 <size=30><color=white>/ 10</color></size>".
            while (!listCategory[0].GetComponent<CategoryController>().isAmountComplete)
            {
                yield return null;
            }

            if (currentCategory.GetComponent<CategoryController>().categoryName == "Normal")
            {
                amountText.text = listCategory[0].GetComponent<CategoryController>().amount.ToString() + " <size=30><color=white>/ " + listCategory[0].GetComponent<CategoryController>().totalAmount.ToString() + "</color></size>";
            }
            else if (currentCategory.GetComponent<CategoryController>().categoryName == "Zigzag")
            {
                amountText.text = listCategory[1].GetComponent<CategoryController>().amount.ToString() + " <size=30><color=white>/ " + listCategory[1].GetComponent<CategoryController>().totalAmount.ToString() + "</color></size>";
            }
            else
            {
                amountText.text = listCategory[2].GetComponent<CategoryController>().amount.ToString() + " <size=30><color=white>/ " + listCategory[2].GetComponent<CategoryController>().totalAmount.ToString() + "</color></size>";
            }
        }

        private void StartRotateCurrentCharacter()
        {
            // Stopping first keeps at most one spin coroutine tracked by rotateCoroutine. The flag
            // then tells the swipe handler that a reset is needed.
            StopRotateCurrentCharacter();

            rotateCoroutine = CRRotateCharacter(currentCharacter.transform);
            StartCoroutine(rotateCoroutine);

            isCurrentCharacterRotating = true;
        }

        private void StopRotateCurrentCharacter(bool resetRotation = false)
        {
            // Stopping leaves the character at whatever angle it had reached. With resetRotation
            // set, a separate easing coroutine starts that rotateCoroutine does not track, so it
            // runs to completion.
            if (rotateCoroutine != null)
            {
                StopCoroutine(rotateCoroutine);
            }

            isCurrentCharacterRotating = false;

            if (resetRotation)
            {
                StartCoroutine(CRResetCharacterRotation(currentCharacter.transform));
            }
        }

        private IEnumerator CRRotateCharacter(Transform charTf)
        {
            while (true)
            {
                // Transform.Rotate defaults to local space, so this spins about the character's
                // own y axis at rotateSpeed degrees per second, independent of frame rate. It
                // loops until stopped.
                charTf.Rotate(new Vector3(0.0f, rotateSpeed * Time.deltaTime, 0.0f));
                yield return null;
            }
        }

        private IEnumerator CRResetCharacterRotation(Transform charTf)
        {
            // The duration depends only on the y difference. From y 90 back to 0 at
            // resetRotateSpeed 180, rotateTime is 0.5 s. Lerp clamps once timePast passes
            // rotateTime, so the last frame lands on originalRotation, and when rotateTime is 0
            // the loop never runs.
            Vector3 startRotation = charTf.rotation.eulerAngles;
            Vector3 endRotation = originalRotation;

            float timePast = 0.0f;
            float rotateAngle = Mathf.Abs(endRotation.y - startRotation.y);
            float rotateTime = rotateAngle / resetRotateSpeed;

            while (timePast < rotateTime)
            {
                timePast += Time.deltaTime;

                Vector3 rotation = Vector3.Lerp(startRotation, endRotation, timePast / rotateTime);
                charTf.rotation = Quaternion.Euler(rotation);

                yield return null;
            }
        }

        #region Character Scroller

        public void OnCharacterScroller()
        {
            // Both input coroutines start here and keep running until OffCharacterScroller clears
            // the flag.
            openedCharacterList = true;
            StartCoroutine(CRCharacterScroller());
            StartCoroutine(CRCategoryScroller());
        }

        public void OffCharacterScroller()
        {
            openedCharacterList = false;
        }

        private IEnumerator CRCharacterScroller()
        {
            // Handles presses below screen y 1000. The info panel refresh after the input block
            // runs every frame, even with no input.
            while (openedCharacterList)
            {
                // The press frame only records the start sample, because GetMouseButtonDown and
                // GetMouseButton are both true on that frame and the else-if skips the drag
                // branch.
                if (Input.GetMouseButtonDown(0))
                {
                    if (Input.mousePosition.y < 1000.0f && OnControl)
                    {
                        startPos = Input.mousePosition;
                        startTime = Time.time;

                        hasMoved = false;
                    }
                }
                else if (Input.GetMouseButton(0))
                {
                    if (Input.mousePosition.y < 1000.0f && OnControl)
                    {
                        endPos = Input.mousePosition;
                        endTime = Time.time;

                        float dx = Mathf.Abs(startPos.x - endPos.x);
                        float dy = Mathf.Abs(startPos.y - endPos.y);

                        // The thresholds are checked against the previous qualifying sample, so a
                        // slow drag that never moves swipeThresholdX pixels between samples still
                        // accumulates distance from the last accepted point until it does.
                        if (dx >= swipeThresholdX && dy <= swipeThresholdY)
                        {
                            hasMoved = true;

                            // On the first qualifying drag frame, the spin stops and the centered
                            // character eases back to originalRotation.
                            if (isCurrentCharacterRotating)
                            {
                                StopRotateCurrentCharacter(true);
                            }

                            float dt = (endTime - startTime);
                            float swipeSpeed = dx / dt;
                            // When the finger moves right, endPos.x is larger and the items move
                            // right, following the finger.
                            Vector3 sign = (startPos.x - endPos.x) < 0.0f ? Vector3.right : Vector3.left;

                            // Example: 40 px in 0.02 s gives swipeSpeed 2000. Divided by 10 that
                            // is 200, times scrollSpeedFactor 0.25 is 50, and times a deltaTime of
                            // 0.02 moves every item 1 unit.
                            Vector3 moveVector = sign * (swipeSpeed / 10.0f) * scrollSpeedFactor * Time.deltaTime;

                            // Move and scale the swiped character.
                            for (int i = 0; i < listCharacter.Count; i++)
                            {
                                MoveAndScale(listCharacter[i].transform, moveVector);
                            }

                            // The start sample moves up to this frame, so the next frame measures
                            // only new movement.
                            startPos = endPos;
                            startTime = endTime;
                        }
                    }
                }

                if (Input.GetMouseButtonUp(0))
                {
                    if (Input.mousePosition.y < 1000.0f && OnControl && hasMoved && OnControl)
                    {
                        // Remembers the previous center, then slides every item by the nearest
                        // character's x offset. Any running snap is stopped first so that two
                        // snaps never move the items at once.
                        lastCurrentCharacter = currentCharacter;
                        currentCharacter = FindCharacterNearestToCenter();

                        // A positive distance means the character is left of center, so the snap
                        // moves everything right.
                        float distance = centerPoint.x - currentCharacter.transform.position.x;
                        if (snapRoutine != null) StopCoroutine(snapRoutine);
                        snapRoutine = StartCoroutine(SnapAndRotate(distance));
                    }
                }

                // Runs every frame whatever the input, so the panel follows the centered character
                // during a snap too.
                currentCharData = currentCharacter.GetComponent<Character>();

                // Set Unique Color
                int level = currentCharData.CharacterLevel();
                if (level == 0)
                {
                    characterLevel.color = lockColor;
                    characterName.color = lockColor;
                    characterNote.color = lockColor;
                }
                else if (level > 0 && level < 10)
                {
                    if (currentCharData.isType == Character.CharacterType.Normal)
                    {
                        characterName.color = Color.white;
                    }
                    else
                    {
                        characterName.color = UniqueColor();
                    }

                    characterLevel.color = Color.white;
                    characterNote.color = Color.white;
                }
                else if (level >= 10)
                {
                    if (currentCharData.isType == Character.CharacterType.Normal)
                    {
                        characterName.color = Color.white;
                    }
                    else
                    {
                        characterName.color = UniqueColor();
                    }

                    characterLevel.color = UniqueColor();
                    characterNote.color = UniqueColor();
                }

                LanguageController.Instance.TextmeshByLanguage(characterName, currentCharData.CharacterName());
                LanguageController.Instance.TextmeshByLanguage(characterNote, currentCharData.CharacterNote());

                // Level 7 shows "Level 7"; level 10 or higher shows "Level Max".
                if (level < 10)
                {
                    characterLevel.text = "Level " + level;
                }
                else
                {
                    characterLevel.text = "Level Max";
                }

                // The notice is hidden every frame and shown only when the centered character is
                // the chosen one.
                charListNotice.SetActive(false);
                // A PlayerPrefs int of 0 under englishName is treated as locked, and GetInt
                // returns 0 for a missing key. The level-up button appears only for an unlocked
                // character below level 10 while at least one normal or gold card is held.
                if (PlayerPrefs.GetInt(currentCharData.englishName) == 0)
                {
                    chooseButton.GetComponent<Image>().color = lockColor;
                    chooseButton.transform.Find("Lock").gameObject.SetActive(true);
                    chooseButton.transform.Find("Check").gameObject.SetActive(false);
                    chooseButton.transform.Find("Lock").gameObject.GetComponent<Image>().color = lockColor;
                    levelUpButton.SetActive(false);
                }
                else
                {
                    chooseButton.transform.Find("Lock").gameObject.SetActive(false);
                    chooseButton.transform.Find("Check").gameObject.SetActive(true);

                    if (PlayerPrefs.GetString(CURRENT_CHARACTER_KEY) == currentCharData.englishName)
                    {
                        chooseButton.GetComponent<Image>().color = Color.yellow;
                        chooseButton.transform.Find("Check").gameObject.GetComponent<Image>().color = Color.yellow;
                        charListNotice.SetActive(true);

                    }
                    else
                    {
                        chooseButton.GetComponent<Image>().color = Color.white;
                        chooseButton.transform.Find("Check").gameObject.GetComponent<Image>().color = Color.white;
                    }

                    if (currentCharData.CharacterLevel() < 10)
                    {
                        if (ItemManager.Instance.NormalCard > 0 || ItemManager.Instance.GoldCard > 0)
                        {
                            levelUpButton.SetActive(true);
                        }
                        else
                        {
                            levelUpButton.SetActive(false);
                        }
                    }
                    else
                    {
                        levelUpButton.SetActive(false);
                    }
                }


                yield return null;
            }
        }

        private IEnumerator CRCategoryScroller()
        {
            // Handles presses above screen y 1000. Drag and release also require startPos above
            // that line, so a drag that began in the character area does not move categories.
            while (openedCharacterList)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (Input.mousePosition.y > 1000.0f && OnControl)
                    {
                        startPos = Input.mousePosition;
                        startTime = Time.time;

                        hasMoved = false;
                    }
                }
                else if (Input.GetMouseButton(0))
                {
                    if (Input.mousePosition.y > 1000.0f && OnControl && startPos.y > 1000.0f)
                    {
                        endPos = Input.mousePosition;
                        endTime = Time.time;

                        float dx = Mathf.Abs(startPos.x - endPos.x);
                        float dy = Mathf.Abs(startPos.y - endPos.y);

                        if (dx >= swipeThresholdX && dy <= swipeThresholdY)
                        {
                            hasMoved = true;

                            float dt = (endTime - startTime);
                            float swipeSpeed = dx / dt;
                            Vector3 sign = (startPos.x - endPos.x) < 0.0f ? Vector3.right : Vector3.left;

                            Vector3 moveVector = sign * (swipeSpeed / 10.0f) * scrollSpeedFactor * Time.deltaTime;

                            // Move and scale the swiped category.
                            for (int i = 0; i < listCategory.Count; i++)
                            {
                                CategoryMoveAndScale(listCategory[i].transform, moveVector);
                            }


                            startPos = endPos;
                            startTime = endTime;
                        }
                    }
                }

                if (Input.GetMouseButtonUp(0))
                {
                    if (Input.mousePosition.y > 1000.0f && OnControl && startPos.y > 1000.0f && hasMoved)
                    {
                        // Unlike the character release, this path keeps no record of the previous
                        // center. The snap coroutine itself rebuilds the characters for the newly
                        // centered category.
                        currentCategory = FindCategoryNearestToCenter();

                        float distance = cgcenterPoint.x - currentCategory.transform.position.x;
                        if (categorySnapRoutine != null) StopCoroutine(categorySnapRoutine);
                        categorySnapRoutine = StartCoroutine(CategorySnapAndRotate(distance));
                    }
                }

                // Runs every frame. StartCoroutine runs CategorySnapAndRotate up to its first
                // yield immediately, so hasScroll is already true when this check runs in the same
                // frame, and the environment is swapped once per category snap.
                CategoryController categoryData = currentCategory.GetComponent<CategoryController>();
                GameObject envi = null;

                // Check for Category Environment
                #region Create Category Environments
                if (hasScroll)
                {
                    hasScroll = false;

                    foreach (Transform child in environment.transform)
                    {
                        Destroy(child.gameObject);
                    }

                    switch (categoryData.categoryName)
                    {
                        case "Normal":
                            envi = Instantiate(GameManager.Instance.normal.charListEnvironment, Vector3.zero, Quaternion.identity);
                            envi.transform.SetParent(environment.transform);
                            envi.transform.localPosition = Vector3.zero;
                            envi.transform.localRotation = Quaternion.identity;
                            break;
                        case "Zigzag":
                            envi = Instantiate(GameManager.Instance.zigzag.charListEnvironment, Vector3.zero, Quaternion.identity);
                            envi.transform.SetParent(environment.transform);
                            envi.transform.localPosition = Vector3.zero;
                            envi.transform.localRotation = Quaternion.identity;
                            break;
                        case "FourColor":
                            envi = Instantiate(GameManager.Instance.fourColor.charListEnvironment, Vector3.zero, Quaternion.identity);
                            envi.transform.SetParent(environment.transform);
                            envi.transform.localPosition = Vector3.zero;
                            envi.transform.localRotation = Quaternion.identity;
                            break;
                    }
                }
                #endregion

                yield return null;
            }
        }
        #endregion

        #region Character Move
        private void MoveAndScale(Transform tf, Vector3 moveVector)
        {
            // Moves the item, then sets its scale and z from the remaining x distance to the
            // center. Within half a spacing, t rises linearly from 0 at the edge to 1 at the
            // center.
            tf.position += moveVector;

            // Scale as the character are being brought near the center.
            float d = Mathf.Abs(tf.position.x - centerPoint.x);

            if (d < characterSpace / 2.0f)
            {
                // Scale as the character are near the center.
                float t = 1.0f - (d / (characterSpace / 2.0f));
                // Example with characterSpace 3, minScale 1, maxScale 1.5 and moveForwardAmount 2:
                // at d 0.75, t is 0.5, so scale is 1.25 and z is centerPoint.z + 1.
                float scale = Mathf.Lerp(minScale, maxScale, t);
                tf.localScale = scale * originalScale;

                // Move forward as the character are near the center.
                float moveAmount = Mathf.Lerp(0.0f, moveForwardAmount, t);
                Vector3 pos = tf.position;
                pos.z = centerPoint.z + moveAmount;
                tf.position = pos;
            }
            else
            {
                // Items outside half a spacing from the center always sit at minScale on the
                // center's z plane.
                tf.localScale = minScale * originalScale;

                Vector3 pos = tf.position;
                pos.z = centerPoint.z;
                tf.position = pos;
            }
        }
        #endregion

        #region Character Category
        private void CategoryMoveAndScale(Transform tf, Vector3 moveVector)
        {
            // Same scheme as MoveAndScale but with the category settings. The z offset lerps
            // between 0 and 0, so category items always stay on cgcenterPoint.z.
            tf.position += moveVector;

            // Scale as the category is being brought near the center.
            float d = Mathf.Abs(tf.position.x - cgcenterPoint.x);

            if (d < cgspace / 2.0f)
            {
                // Scale as the category is near the center.
                float t = 1.0f - (d / (cgspace / 2.0f));
                // Example with cgspace 8, cgminScale 1 and cgmaxScale 1.5: at d 2, t is 0.5 and
                // the scale is 1.25.
                float scale = Mathf.Lerp(cgminScale, cgmaxScale, t);
                tf.localScale = scale * cgoriginalScale;

                float moveAmount = Mathf.Lerp(0.0f, 0.0f, t);
                Vector3 pos = tf.position;
                pos.z = cgcenterPoint.z + moveAmount;
                tf.position = pos;
            }
            else
            {
                tf.localScale = cgminScale * cgoriginalScale;

                Vector3 pos = tf.position;
                pos.z = cgcenterPoint.z;
                tf.position = pos;
            }
        }
        #endregion

        private GameObject FindCharacterNearestToCenter()
        {
            // -1 marks that nothing has been chosen yet. The comparison is strict, so a tie keeps
            // the earlier index, and an empty list returns null.
            float nearestDistance = -1.0f;
            GameObject nearestCharacter = null;

            for (int i = 0; i < listCharacter.Count; i++)
            {
                float d = Mathf.Abs(listCharacter[i].transform.position.x - centerPoint.x);

                if (d < nearestDistance || nearestDistance < 0.0f)
                {
                    nearestDistance = d;
                    nearestCharacter = listCharacter[i];
                }
            }

            return nearestCharacter;
        }

        private GameObject FindCategoryNearestToCenter()
        {
            // Same scan as FindCharacterNearestToCenter, over the category instances and
            // cgcenterPoint: ties keep the earlier index, and an empty list returns null.
            float nearestDistance = -1.0f;
            GameObject nearestCategory = null;

            for (int i = 0; i < listCategory.Count; i++)
            {
                float d = Mathf.Abs(listCategory[i].transform.position.x - cgcenterPoint.x);

                if (d < nearestDistance || nearestDistance < 0.0f)
                {
                    nearestDistance = d;
                    nearestCategory = listCategory[i];
                }
            }

            return nearestCategory;
        }

        private IEnumerator SnapAndRotate(float snapDistance)
        {
            // Moves every character by snapDistance over snapTime at a constant speed. The last
            // step is clamped so the total equals snapDistance exactly. For distance -1.5 and
            // snapTime 0.3, the speed is 5 units per second. At distance 0 the sign is NaN, but
            // the loop never runs.
            float snapDistanceAbs = Mathf.Abs(snapDistance);
            float snapSpeed = snapDistanceAbs / snapTime;
            float sign = snapDistance / snapDistanceAbs;
            float movedDistance = 0.0f;

            SoundManager.Instance.PlaySound(SoundManager.Instance.tick, true);

            while (Mathf.Abs(movedDistance) < snapDistanceAbs)
            {
                float moveDistance = sign * snapSpeed * Time.deltaTime;
                float remainedDistance = Mathf.Abs(snapDistanceAbs - Mathf.Abs(movedDistance));
                moveDistance = Mathf.Clamp(moveDistance, -remainedDistance, remainedDistance);

                Vector3 moveVector = new Vector3(moveDistance, 0.0f, 0.0f);

                for (int i = 0; i < listCharacter.Count; i++)
                {
                    MoveAndScale(listCharacter[i].transform, moveVector);
                }

                movedDistance += moveDistance;

                yield return null;
            }

            // The spin restarts when the centered character changed or the swipe had stopped it;
            // otherwise the existing spin keeps going.
            if (currentCharacter != lastCurrentCharacter || !isCurrentCharacterRotating)
            {
                StopRotateCurrentCharacter();
                StartRotateCurrentCharacter();
            }
        }

        private IEnumerator CategorySnapAndRotate(float snapDistance)
        {
            // Same constant-speed, clamped slide as SnapAndRotate, applied to the category
            // instances.
            float snapDistanceAbs = Mathf.Abs(snapDistance);
            float snapSpeed = snapDistanceAbs / snapTime;
            float sign = snapDistance / snapDistanceAbs;
            float movedDistance = 0.0f;

            SoundManager.Instance.PlaySound(SoundManager.Instance.tick, true);

            hasScroll = true;
            // Resetting the index first means the new category centers its first character unless
            // the player's current character is in it. The character carousel is rebuilt before
            // the category slide starts.
            currentCharacterIndex = 0;
            CreateCharacters(currentCategory.GetComponent<CategoryController>().categoryName);

            while (Mathf.Abs(movedDistance) < snapDistanceAbs)
            {
                float moveDistance = sign * snapSpeed * Time.deltaTime;
                float remainedDistance = Mathf.Abs(snapDistanceAbs - Mathf.Abs(movedDistance));
                moveDistance = Mathf.Clamp(moveDistance, -remainedDistance, remainedDistance);

                Vector3 moveVector = new Vector3(moveDistance, 0.0f, 0.0f);

                for (int i = 0; i < listCategory.Count; i++)
                {
                    CategoryMoveAndScale(listCategory[i].transform, moveVector);
                }

                movedDistance += moveDistance;

                yield return null;
            }
        }

        public void ChooseCharacter()
        {
            // Only unlocked characters, meaning a nonzero PlayerPrefs int under englishName, can
            // be chosen. The per-frame scroller keeps the yellow highlight on afterwards.
            if (PlayerPrefs.GetInt(currentCharData.englishName) == 0)
            {
                return;
            }

            SoundManager.Instance.PlaySound(SoundManager.Instance.button, true);

            PlayerPrefs.SetString(CURRENT_CHARACTER_KEY, currentCharData.englishName);

            chooseButton.GetComponent<Image>().color = Color.yellow;
            chooseButton.transform.Find("Check").gameObject.GetComponent<Image>().color = Color.yellow;
        }

        public void LevelUp()
        {
            foreach (Transform child in character.transform)
            {
                Destroy(child.gameObject);
            }

            // Copies the centered instance, together with its child level effect, into the
            // level-up panel at the origin with unit scale and zero rotation.
            GameObject characterInstance = Instantiate(currentCharacter, Vector3.zero, Quaternion.identity);
            characterInstance.transform.SetParent(character.transform);
            characterInstance.transform.localPosition = Vector3.zero;
            characterInstance.transform.localScale = new Vector3(1, 1, 1);
            characterInstance.transform.localRotation = Quaternion.Euler(0, 0, 0);

            // Sets chooseCharacter to the prefab whose englishName matches. The normal list is
            // searched before the unique list, so a name present in both ends up as the unique
            // prefab.
            for (int i = 0; i < CharacterManager.Instance.getTotalCharacter.listNormalCharacter.Count; i++)
            {
                if (characterInstance.GetComponent<Character>().englishName == CharacterManager.Instance.getTotalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName)
                {
                    CharacterManager.Instance.chooseCharacter = CharacterManager.Instance.getTotalCharacter.listNormalCharacter[i];
                }
            }

            for (int i = 0; i < CharacterManager.Instance.getTotalCharacter.listUniqueCharacter.Count; i++)
            {
                if (characterInstance.GetComponent<Character>().englishName == CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName)
                {
                    CharacterManager.Instance.chooseCharacter = CharacterManager.Instance.getTotalCharacter.listUniqueCharacter[i];
                }
            }

            // The level shown is the PlayerPrefs int stored under the character's englishName.
            levelUpLv.text = "Level " + PlayerPrefs.GetInt(currentCharacter.GetComponent<Character>().englishName).ToString();
            LanguageController.Instance.TextByLanguage(levelUpCharacterName, currentCharacter.GetComponent<Character>().CharacterName());
            LanguageController.Instance.TextByLanguage(levelUpCharacterInfo, currentCharacter.GetComponent<Character>().CharacterNote());
        }

        void StartCharacterLeveling()
        {
            // Replaces any leveling effect already running with a fresh one at local z 10.
            foreach (Transform child in levelingParent.transform)
            {
                Destroy(child.gameObject);
            }

            GameObject upgradeParticle = Instantiate(levelingParticle, Vector3.zero, Quaternion.identity);
            upgradeParticle.transform.SetParent(levelingParent.transform);
            upgradeParticle.transform.localPosition = new Vector3(0, 0, 10);
            upgradeParticle.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        void EndCharacterLeveling()
        {
            // Removes the running leveling effect, then shows the success or fail result.
            foreach (Transform child in levelingParent.transform)
            {
                Destroy(child.gameObject);
            }

            StartCoroutine(CRSuccessOrFailParticle());
        }

        IEnumerator CRSuccessOrFailParticle()
        {
            // The charLevelupSuccess flag is read both when choosing the particle and when
            // choosing the wait.
            foreach (Transform child in successOrFail.transform)
            {
                Destroy(child.gameObject);
            }

            GameObject successOrFailParticle;

            if (CharacterManager.Instance.charLevelupSuccess)
            {
                successOrFailParticle = Instantiate(levelingSuccess, Vector3.zero, Quaternion.identity);
                successOrFailParticle.transform.SetParent(successOrFail.transform);
                successOrFailParticle.transform.localPosition = new Vector3(-0.02f, -0.05f, 37.82f);
                successOrFailParticle.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                successOrFailParticle = Instantiate(levelingFail, Vector3.zero, Quaternion.identity);
                successOrFailParticle.transform.SetParent(successOrFail.transform);
                successOrFailParticle.transform.localPosition = new Vector3(0, 0.25f, 10f);
                successOrFailParticle.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }

            // The wait is based on the particle's start lifetime. Success waits the whole lifetime
            // and failure waits a fifth of it, so a 2 s lifetime means 0.4 s after a failure.
            float particleDuration = successOrFailParticle.GetComponent<ParticleSystem>().main.startLifetimeMultiplier;

            if (CharacterManager.Instance.charLevelupSuccess)
            {
                yield return new WaitForSeconds(particleDuration);
            }
            else
            {
                yield return new WaitForSeconds(particleDuration * 0.2f);
            }

            foreach (Transform child in successOrFail.transform)
            {
                Destroy(child.gameObject);
            }

            // Looks the controller up by object name. When it is not found, the effect is still
            // removed but the level-up buttons stay as they were.
            if(GameObject.Find("UI Controller") != null)
            {
                UIController uiController = GameObject.Find("UI Controller").gameObject.GetComponent<UIController>();
                uiController.ingLevelUp = false;
                uiController.levelUpButtonAtList.SetActive(true);
                uiController.levelUpExitBtnAtList.SetActive(true);
            }
        }
    }
}
