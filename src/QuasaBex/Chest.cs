/*
 * Shows the reward of a chest opening. ChestPrefabSetting puts the chest model in the chest
 * holder. One Create method grants the reward and loads it, hidden, under the character holder.
 * CROpenTheChest waits for a tap on the model and then plays the "Opening Chest" animator state;
 * StartParticleSystem plays the smoke, whose start lifetime times the reveal, and
 * EndParticleSystem shows the name with either the amount or the info button. treasureContents,
 * set by the Create step, is the state the later steps read, so a Create method must run before
 * the smoke starts; separately, the UIController leveling events spawn and clear the leveling and
 * success or fail particles.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
namespace QuasaBex
{
    /// <summary>
    /// The treasure chest opened after a run or bought in the shop; sibling of PresentChest. UIController
    /// rolls the reward and calls one Create method, which grants it at once through its manager, the
    /// amount by chest level (1 to 5, 6 for the rainbow boxes) from the reward settings below, and
    /// readies the reveal. Subscribes to the UIController leveling events only while enabled, so a
    /// disabled panel never reacts to them.
    /// </summary>
    public class Chest : MonoBehaviour
    {
        /// <summary>
        /// Name given to the chest model made by ChestPrefabSetting; a tap on it opens the chest.
        /// </summary>
        public static readonly string CHEST_NAME = "Treasure Chest";

        /// <summary>
        /// Holder of the chest model; PrepareReward shows it and EndOpeningChest hides it.
        /// </summary>
        public GameObject chest;
        /// <summary>
        /// Holder of the reward object; hidden until EndOpeningChest and emptied on each
        /// PrepareReward.
        /// </summary>
        public GameObject character;
        /// <summary>
        /// exit, charInfoBefore and charInfoAfter are hidden while the smoke plays;
        /// EndParticleSystem then shows exit, and charInfoBefore for characters only.
        /// </summary>
        public GameObject exit;
        public GameObject charInfoBefore;
        public GameObject charInfoAfter;
        public GameObject touch;
        public GameObject levelingParent;
        /// <summary>
        /// Prefab copied under levelingParent on each start event.
        /// </summary>
        public GameObject levelingParticle;
        public GameObject successOrFail;
        /// <summary>
        /// Both result prefabs need a ParticleSystem on their root, because its start lifetime sets
        /// how long the result stays on screen.
        /// </summary>
        public GameObject levelingSuccess;
        public GameObject levelingFail;
        /// <summary>
        /// Smoke effect: its startLifetimeMultiplier sets the reveal timing and its start color
        /// marks unique characters.
        /// </summary>
        public ParticleSystem particle;
        public Text characterName;
        public Image amountBackground;
        public Text amount;
        /// <summary>
        /// While this is true, a new OpenTheChest call ends at once without waiting for a tap.
        /// </summary>
        [HideInInspector]
        public bool openedChest;
        /// <summary>
        /// What came out: "Coin", "NormalCard", "GoldCard", "Point", "RainbowDiamond" or "Character".
        /// </summary>
        [HideInInspector]
        public string treasureContents;

        /// <summary>
        /// Indexed by level minus one with clamping: a level above the array length uses the last
        /// entry, and a level below 1 uses the first.
        /// </summary>
        [Header("상자 프리팹 (Lv1 ~ Lv5, 무지개 상자)")]
        public GameObject[] chestPrefabs;
        [Header("캐릭터 상자 프리팹")]
        public GameObject characterBoxPrefab;
        [Header("무지개 캐릭터 상자 프리팹")]
        public GameObject rainbowCharacterBoxPrefab;

        [System.Serializable]
        public class Reward
        {
            [Header("보상 프리팹")]
            public GameObject prefab;
            [Header("상자 레벨별 수량 (Lv1 ~ Lv5)")]
            public int[] amountByLevel;
            [Header("무지개 상자 수량")]
            public int rainbowBoxAmount;

            public int Amount(int lv, bool rainbowBox)
            {
                if (rainbowBox)
                {
                    // The rainbow flag overrides the level entirely.
                    return rainbowBoxAmount;
                }
                // Clamping keeps the index in range: with coin's table, lv 3 gives index 2 and
                // 300, lv 7 clamps to 5 and gives 500, and lv 0 clamps to 1 and gives 100.
                // amountByLevel must not be empty.
                return amountByLevel[Mathf.Clamp(lv, 1, amountByLevel.Length) - 1];
            }
        }
        [Header("코인")]
        public Reward coin = new Reward { amountByLevel = new int[] { 100, 200, 300, 400, 500 }, rainbowBoxAmount = 1000 };
        [Header("레벨업 카드")]
        public Reward normalCard = new Reward { amountByLevel = new int[] { 1, 1, 2, 2, 3 }, rainbowBoxAmount = 5 };
        [Header("골드 레벨업 카드")]
        public Reward goldCard = new Reward { amountByLevel = new int[] { 1, 1, 1, 2, 2 }, rainbowBoxAmount = 3 };
        [Header("포인트")]
        public Reward point = new Reward { amountByLevel = new int[] { 100, 200, 300, 400, 500 }, rainbowBoxAmount = 1000 };
        [Header("무지개 다이아몬드")]
        public Reward rainbowDiamond = new Reward { amountByLevel = new int[] { 1, 1, 2, 2, 3 }, rainbowBoxAmount = 5 };

        public Color NormalColor()
        {
            // Read from GameManager.Instance on every call, so a color change there shows on the
            // next reveal.
            return GameManager.Instance.normalColor;
        }

        public Color UniqueColor()
        {
            return GameManager.Instance.uniqueColor;
        }
        /// <summary>
        /// The events are static, so without the matching removal in OnDisable a disabled or
        /// destroyed chest would stay subscribed and keep reacting.
        /// </summary>
        private void OnEnable()
        {
            UIController.StartCharacterLeveling += StartCharacterLeveling;
            UIController.EndCharacterLeveling += EndCharacterLeveling;
        }

        private void OnDisable()
        {
            UIController.StartCharacterLeveling -= StartCharacterLeveling;
            UIController.EndCharacterLeveling -= EndCharacterLeveling;
        }

        /// <summary>
        /// Puts the chest model for the level (or the character box) in the chest holder.
        /// </summary>
        public void ChestPrefabSetting(int lv, bool onlyChar)
        {
            // Destroy takes effect at the end of the frame, so the child list does not change
            // during this loop, and the old model stays beside the new one until then.
            foreach (Transform child in chest.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject prefab;
            if (onlyChar)
            {
                // For character boxes, lv 6 or more picks the rainbow character box.
                prefab = lv >= 6 ? rainbowCharacterBoxPrefab : characterBoxPrefab;
            }
            else
            {
                // An empty array gives no model; a level outside 1 to Length is clamped, so lv 9
                // with five prefabs uses the fifth.
                prefab = chestPrefabs.Length > 0 ? chestPrefabs[Mathf.Clamp(lv, 1, chestPrefabs.Length) - 1] : null;
            }
            if (prefab == null)
            {
                // With no prefab the holder stays empty and there is nothing to tap.
                return;
            }
            GameObject box = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            // CROpenTheChest's raycast compares this name, so it must be set on every spawned
            // model.
            box.name = CHEST_NAME;
            box.transform.SetParent(chest.transform);
            // The local values are reset after parenting, so the model sits at the holder's origin
            // at unit scale, whatever the world spawn point was.
            box.transform.localPosition = Vector3.zero;
            box.transform.localScale = new Vector3(1, 1, 1);
            box.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        #region 보상
        private string ShowItemName(LanguageController.Language itemName)
        {
            // Any language other than Korean falls back to English.
            return LanguageController.Instance.langs == Languages.Korean ? itemName.Korean : itemName.English;
        }

        /// <summary>
        /// Old rewards are destroyed first, so only one sits under the holder; it stays hidden until
        /// the chest has opened.
        /// </summary>
        private void PrepareReward(string contents, GameObject prefab)
        {
            // Set first: CRStartParticleSystem and EndParticleSystem read it to tell a character
            // from an item.
            treasureContents = contents;
            // Resets the view left by a previous opening: smoke stopped, reward hidden, closed
            // chest shown.
            particle.Stop();
            character.SetActive(false);
            chest.SetActive(true);
            foreach (Transform child in character.transform)
            {
                Destroy(child.gameObject);
            }
            // A null prefab still leaves the reward granted; only the shown model is missing.
            if (prefab == null)
            {
                return;
            }
            GameObject rewardInstance = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            rewardInstance.transform.SetParent(character.transform);
            rewardInstance.transform.localPosition = Vector3.zero;
            rewardInstance.transform.localScale = new Vector3(1, 1, 1);
            rewardInstance.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        private void ShowItem(string contents, Reward reward, LanguageController.Language itemName, int count)
        {
            PrepareReward(contents, reward.prefab);
            LanguageController.Instance.TextByLanguage(characterName, ShowItemName(itemName));
            // Items always use the normal color; only characters can get the unique one.
            characterName.color = NormalColor();
            // For a count of 300 the text reads "x 300".
            amount.text = "x " + count.ToString();
        }

        public void CreateCoin(int lv, bool rainbowShopBox)
        {
            int count = coin.Amount(lv, rainbowShopBox);
            // The coins are added before the chest is opened, so they are kept even if the panel
            // closes first.
            CoinManager.Instance.AddCoins(count);
            ShowItem("Coin", coin, LanguageController.Instance.showItem.gold, count);
        }

        public void CreateLevelUpCard(bool gold, int lv, bool lvAtLeast6)
        {
            // The gold flag picks the reward table, the manager call and the label together;
            // lvAtLeast6 picks the rainbow amount.
            if (gold)
            {
                int count = goldCard.Amount(lv, lvAtLeast6);
                ItemManager.Instance.AddGoldCard(count);
                ShowItem("GoldCard", goldCard, LanguageController.Instance.showItem.goldDice, count);
            }
            else
            {
                int count = normalCard.Amount(lv, lvAtLeast6);
                ItemManager.Instance.AddNormalCard(count);
                ShowItem("NormalCard", normalCard, LanguageController.Instance.showItem.dice, count);
            }
        }

        public void CreatePoint(int lv, bool lvAtLeast6)
        {
            int count = point.Amount(lv, lvAtLeast6);
            PointManager.Instance.AddPoint(count);
            ShowItem("Point", point, LanguageController.Instance.showItem.point, count);
        }

        public void CreateRainbowDiamond(int lv)
        {
            // The rainbow flag comes from lv itself: lv 6 gives 5, lv 4 gives 2.
            int count = rainbowDiamond.Amount(lv, lv >= 6);
            RainbowDiamondManager.Instance.AddRainbowDiamonds(count);
            ShowItem("RainbowDiamond", rainbowDiamond, LanguageController.Instance.showItem.rainbowDiamond, count);
        }

        /// <summary>
        /// A result-screen chest is a free draw from the current map; a shop chest is a paid draw from
        /// every map, its unique chance scaled by lv. A duplicate pays points (CharacterManager).
        /// </summary>
        public void CreateCharacter(bool fromResult, int lv)
        {
            // Must run first: newCharacter and uniqueCharacter, read below, are what this call
            // leaves on CharacterManager.
            CharacterManager.Instance.CreateRandomCharacter(fromResult, fromResult, lv);
            PrepareReward("Character", CharacterManager.Instance.newCharacter);
            CharacterManager.Instance.RefreshCharacterList();
            LanguageController.Instance.TextByLanguage(characterName, CharacterManager.Instance.newCharacter.GetComponent<Character>().CharacterName());
            // The unique color chosen here is also the one CRStartParticleSystem uses for the
            // smoke.
            characterName.color = CharacterManager.Instance.uniqueCharacter ? UniqueColor() : NormalColor();
        }
        #endregion

        private void StartParticleSystem()
        {
            particle.gameObject.SetActive(true);
            exit.SetActive(false);
            charInfoBefore.SetActive(false);
            charInfoAfter.SetActive(false);
            StartCoroutine(CRStartParticleSystem());
            SoundManager.Instance.PlaySound(SoundManager.Instance.smokingSound, true);
        }
        private IEnumerator CRStartParticleSystem()
        {
            // MainModule is a struct, but it forwards to the particle system, so setting
            // startColor on this copy changes the system itself.
            var main = particle.main;
            main.startColor = treasureContents == "Character" && CharacterManager.Instance.uniqueCharacter ? UniqueColor() : NormalColor();
            particle.Play();
            // For example, a start lifetime of 2 s plays the enter sound at 1.4 s and calls
            // EndParticleSystem at 2.0 s.
            var duration = particle.main.startLifetimeMultiplier;
            yield return new WaitForSeconds(duration * 0.7f);
            SoundManager.Instance.PlaySound(SoundManager.Instance.enterCharacter, true);
            yield return new WaitForSeconds(duration * 0.3f);
            EndParticleSystem();
        }
        private void EndOpeningChest()
        {
            // Swaps the holders, so the reward appears as the closed chest disappears.
            character.SetActive(true);
            chest.SetActive(false);
        }
        /// <summary>
        /// A character shows its info button; an item shows its amount instead.
        /// </summary>
        private void EndParticleSystem()
        {
            // Compares against the same string PrepareReward stored.
            bool isCharacter = treasureContents == "Character";
            characterName.gameObject.SetActive(true);
            amountBackground.gameObject.SetActive(!isCharacter);
            exit.SetActive(true);
            charInfoBefore.SetActive(isCharacter);
            charInfoAfter.SetActive(false);
        }
        private void OpenTheChestSound()
        {
            // Stops whatever is playing, so the opening sound does not layer on top of it.
            SoundManager.Instance.StopSound();
            SoundManager.Instance.PlaySound(SoundManager.Instance.openChest, true);
        }
        public void OpenTheChest()
        {
            StartCoroutine(CROpenTheChest());
        }
        /// <summary>
        /// Polls every frame until a raycast hits the chest model named CHEST_NAME.
        /// </summary>
        private IEnumerator CROpenTheChest()
        {
            // GetMouseButton is true on every frame the button is held, so a press dragged onto
            // the model also opens it; Camera.main must exist.
            while (openedChest == false)
            {
                if (Input.GetMouseButton(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        // hit.transform is the collider's object, or its Rigidbody's when there is
                        // one, so a match needs that on the prefab root, the object renamed in
                        // ChestPrefabSetting; a collider only on a child never matches.
                        if (hit.transform.name == CHEST_NAME)
                        {
                            openedChest = true;
                            // Needs an Animator on this object with a state named "Opening Chest".
                            GetComponent<Animator>().Play("Opening Chest");
                        }
                    }
                }
                // Checks once per frame.
                yield return null;
            }
        }
        private void RemoveChestTouchCursor()
        {
            touch.SetActive(false);
        }
        /// <summary>
        /// Any earlier leveling effect is cleared first, so repeated start events never stack
        /// particles.
        /// </summary>
        private void StartCharacterLeveling()
        {
            foreach (Transform child in levelingParent.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject leveling = Instantiate(levelingParticle, Vector3.zero, Quaternion.identity);
            leveling.transform.SetParent(levelingParent.transform);
            // Placed 10 units forward along the parent's local z.
            leveling.transform.localPosition = new Vector3(0, 0, 10);
            leveling.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        /// <summary>
        /// Clears the running leveling effect before the success or fail result is shown.
        /// </summary>
        private void EndCharacterLeveling()
        {
            foreach (Transform child in levelingParent.transform)
            {
                Destroy(child.gameObject);
            }
            // The coroutine runs on this object, so deactivating it stops the coroutine and leaves
            // the result effect in place.
            StartCoroutine(CRSuccessOrFailParticle());
        }

        private IEnumerator CRSuccessOrFailParticle()
        {
            foreach (Transform child in successOrFail.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject successOrFailParticle;
            // Reads the flag when the end event fires, so CharacterManager must already hold the
            // result by then.
            if (CharacterManager.Instance.charLevelupSuccess)
            {
                successOrFailParticle = Instantiate(levelingSuccess, Vector3.zero, Quaternion.identity);
                successOrFailParticle.transform.SetParent(successOrFail.transform);
                // Success and fail use different fixed offsets under the successOrFail holder.
                successOrFailParticle.transform.localPosition = new Vector3(-0.02f, -0.05f, 37.82f);
                successOrFailParticle.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                successOrFailParticle = Instantiate(levelingFail, Vector3.zero, Quaternion.identity);
                successOrFailParticle.transform.SetParent(successOrFail.transform);
                successOrFailParticle.transform.localPosition = new Vector3(0, 0.25f, 10);
                successOrFailParticle.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            // Waits one start lifetime of the result effect, then empties the holder.
            float particleDuration = successOrFailParticle.GetComponent<ParticleSystem>().main.startLifetimeMultiplier;
            yield return new WaitForSeconds(particleDuration);

            foreach (Transform child in successOrFail.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
