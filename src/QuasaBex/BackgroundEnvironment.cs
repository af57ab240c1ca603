/*
 * In single play, DestroyTimer waits frame by frame until EnvironmentManager's count exceeds this
 * object's count by more than 3, then destroys it; for example, count 5 is removed at 9. In other
 * play types nothing happens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using QuasaBex;

namespace QuasaBex
{
    public class BackgroundEnvironment : MonoBehaviour
    {
        public int count;

        public void DestroyTimer()
        {
            StartCoroutine(CRDestroyTimer());
        }

        IEnumerator CRDestroyTimer()
        {
            if (PlayerPrefs.GetString(GameManager.PLAYTYPE_KEY) == "SINGLEPLAY")
            {
                while (EnvironmentManager.Instance.count - count <= 3)
                {
                    yield return null;
                }
                Destroy(this.gameObject);
            }
        }
    }
}
