/*
 * Runs a present-chest screen. CROpenTheChest checks each frame while the left mouse button is
 * held, and when a ray hits an object named "Free Chest" it plays the opening animator state.
 * Several private steps are not called from this class: StartParticleSystem, EndOpeningChest,
 * OpenTheChestSound and RemoveChestTouchCursor. StartParticleSystem hides the exit and info panels
 * and plays a coloured smoke particle, and EndParticleSystem shows them again once the particle's
 * lifetime has passed. While the object is enabled, it also listens to UIController's static
 * leveling events, spawning a leveling effect and then a timed success or fail effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
namespace QuasaBex
{
    public class PresentChest : MonoBehaviour
    {
        public GameObject chest;
        public GameObject character;
        public GameObject exit;
        public GameObject charInfoBefore;
        public GameObject charInfoAfter;
        public GameObject touch;
        public GameObject levelingParent;
        public GameObject levelingParticle;
        public GameObject successOrFail;
        private Coroutine successOrFailRoutine;   // the shown result's cleanup, stopped when a new result replaces it
        public GameObject levelingSuccess;
        public GameObject levelingFail;
        public ParticleSystem particle;
        public Text characterName;
        public Text characterInfomation;
        /// <summary>
        /// CROpenTheChest stops once this is true. Nothing in this class sets it back to false, so
        /// a later OpenTheChest call ends at once unless this is reset from outside.
        /// </summary>
        [HideInInspector]
        public bool openedChest;

        public Color NormalColor()
        {
            return GameManager.Instance.normalColor;
        }

        public Color UniqueColor()
        {
            return GameManager.Instance.uniqueColor;
        }
        /// <summary>
        /// Pairing these subscriptions with the removals in OnDisable keeps the static events from
        /// calling handlers on a disabled or destroyed instance.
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
            // The main module is a handle onto the system, so this start colour takes effect. It
            // is set before Play so the smoke uses the rarity colour from the start.
            var main = particle.main;
            main.startColor = CharacterManager.Instance.uniqueCharacter ? UniqueColor() : NormalColor();
            particle.Play();
            // The split uses the start-lifetime multiplier, not the system's duration. For
            // example, 2 seconds gives the enter sound at 1.4 s and EndParticleSystem at 2.0 s.
            var duration = particle.main.startLifetimeMultiplier;
            yield return new WaitForSeconds(duration * 0.7f);
            SoundManager.Instance.PlaySound(SoundManager.Instance.enterCharacter, true);
            yield return new WaitForSeconds(duration * 0.3f);
            EndParticleSystem();
        }
        /// <summary>
        /// Swaps back to the chest view, replaces any earlier character model with a newly
        /// generated one, and sets the name text and its rarity colour.
        /// </summary>
        public void CreateCharacter()
        {
            particle.Stop();
            character.SetActive(false);
            chest.SetActive(true);
            foreach (Transform child in character.transform)
            {
                Destroy(child.gameObject);
            }
            // newCharacter and uniqueCharacter are read only after this call, so this order
            // decides which character and colour are shown.
            CharacterManager.Instance.CreateRandomCharacter(true, true);
            GameObject characterInstance = Instantiate(CharacterManager.Instance.newCharacter, Vector3.zero, Quaternion.identity);
            // After parenting, the local position, scale and rotation are reset so the model sits
            // exactly at the holder's origin.
            characterInstance.transform.SetParent(character.transform);
            characterInstance.transform.localPosition = Vector3.zero;
            characterInstance.transform.localScale = new Vector3(1, 1, 1);
            characterInstance.transform.localRotation = Quaternion.Euler(0, 0, 0);
            CharacterManager.Instance.RefreshCharacterList();
            LanguageController.Instance.TextByLanguage(characterName, CharacterManager.Instance.newCharacter.GetComponent<Character>().CharacterName());
            characterName.color = CharacterManager.Instance.uniqueCharacter ? UniqueColor() : NormalColor();
        }
        /// <summary>
        /// Reverses the visibility that CreateCharacter sets, showing the model and hiding the
        /// chest.
        /// </summary>
        private void EndOpeningChest()
        {
            character.SetActive(true);
            chest.SetActive(false);
        }
        private void EndParticleSystem()
        {
            characterName.gameObject.SetActive(true);
            characterInfomation.gameObject.SetActive(true);
            exit.SetActive(true);
            charInfoBefore.SetActive(true);
            charInfoAfter.SetActive(false);
        }
        private void OpenTheChestSound()
        {
            SoundManager.Instance.StopSound();
            SoundManager.Instance.PlaySound(SoundManager.Instance.openChest, true);
        }
        public void OpenTheChest()
        {
            StartCoroutine(CROpenTheChest());
        }
        private IEnumerator CROpenTheChest()
        {
            // GetMouseButton is true on every frame the button is held, not just on the press. The
            // hit test uses 3D physics with Camera.main, so the chest needs a 3D collider and an
            // exact object name.
            while (openedChest == false)
            {
                if (Input.GetMouseButton(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.transform.name == "Free Chest")
                        {
                            openedChest = true;
                            GetComponent<Animator>().Play("Opening Present Chest");
                        }
                    }
                }
                yield return null;
            }
        }
        private void RemoveChestTouchCursor()
        {
            touch.SetActive(false);
            Debug.Log("상자 흔드는 사운드 필요");
        }
        /// <summary>
        /// Clears any effect left from a previous leveling before placing a new one 10 units ahead
        /// along the parent's local z.
        /// </summary>
        private void StartCharacterLeveling()
        {
            foreach (Transform child in levelingParent.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject leveling = Instantiate(levelingParticle, Vector3.zero, Quaternion.identity);
            leveling.transform.SetParent(levelingParent.transform);
            leveling.transform.localPosition = new Vector3(0, 0, 10);
            leveling.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        private void EndCharacterLeveling()
        {
            foreach (Transform child in levelingParent.transform)
            {
                Destroy(child.gameObject);
            }
            // Without this, an earlier routine could finish its wait and destroy the newly spawned
            // result before its own lifetime ends.
            if (successOrFailRoutine != null) StopCoroutine(successOrFailRoutine);
            successOrFailRoutine = StartCoroutine(CRSuccessOrFailParticle());
        }

        private IEnumerator CRSuccessOrFailParticle()
        {
            foreach (Transform child in successOrFail.transform)
            {
                Destroy(child.gameObject);
            }
            GameObject successOrFailParticle;
            // The result flag is read when the end event fires, so CharacterManager must set it
            // before raising EndCharacterLeveling.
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
                successOrFailParticle.transform.localPosition = new Vector3(0, 0.25f, 10);
                successOrFailParticle.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            // The prefab needs a ParticleSystem on its root. With a multiplier of 1.5, the effect
            // is removed 1.5 seconds later.
            float particleDuration = successOrFailParticle.GetComponent<ParticleSystem>().main.startLifetimeMultiplier;
            yield return new WaitForSeconds(particleDuration);

            foreach (Transform child in successOrFail.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
