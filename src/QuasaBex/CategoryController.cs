/*
 * Computes, for the category named in categoryName, how many characters exist (totalAmount) and
 * how many the character lists hold (amount), summing the normal and unique sets of that
 * category's map in CharacterManager. Start runs the count once, and isAmountComplete becomes true
 * once amount is filled in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using QuasaBex;

namespace QuasaBex
{
    public class CategoryController : MonoBehaviour
    {
        public string categoryName;
        public int amount;
        public int totalAmount;
        public bool isAmountComplete;
        // Start is called before the first frame update
        void Start()
        {
            StartCountCheck();
        }

        public void StartCountCheck()
        {
            CheckTotalAmount();
            StartCoroutine(CRCheckAmount());
        }

        void CheckTotalAmount()
        {
            switch (categoryName)
            {
                case "Normal":
                    totalAmount = CharacterManager.Instance.normalMap.normal.characters.Length + CharacterManager.Instance.normalMap.unique.characters.Length;
                    break;
                case "Zigzag":
                    totalAmount = CharacterManager.Instance.zigzagMap.normal.characters.Length + CharacterManager.Instance.zigzagMap.unique.characters.Length;
                    break;
                case "FourColor":
                    totalAmount = CharacterManager.Instance.fourColorMap.normal.characters.Length + CharacterManager.Instance.fourColorMap.unique.characters.Length;
                    break;
            }
        }

        IEnumerator CRCheckAmount()
        {
            // Polls each frame until the normal map's list exists, then reads the lists of all
            // three maps without waiting on them.
            while (CharacterManager.Instance.normalMap.listNormalCharacter == null)
            {
                yield return null;
            }

            switch (categoryName)
            {
                case "Normal":
                    amount = CharacterManager.Instance.normalMap.listNormalCharacter.Count + CharacterManager.Instance.normalMap.listUniqueCharacter.Count;
                    break;
                case "Zigzag":
                    amount = CharacterManager.Instance.zigzagMap.listNormalCharacter.Count +  CharacterManager.Instance.zigzagMap.listUniqueCharacter.Count;
                    break;
                case "FourColor":
                    amount = CharacterManager.Instance.fourColorMap.listNormalCharacter.Count + CharacterManager.Instance.fourColorMap.listUniqueCharacter.Count;
                    break;
            }
            // Set even when categoryName matches no case, so callers can stop waiting either way.
            isAmountComplete = true;
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
