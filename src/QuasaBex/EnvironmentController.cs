using System.Collections;
using UnityEngine;

namespace QuasaBex
{
    /// <summary>
    /// On the map scenery mesh placed beside the path, the twin of BackgroundEnvironment: it keeps the
    /// facing it was placed with (yRotation, 180 for the first piece) and, in single play, is destroyed
    /// once the manager's count has moved on far enough.
    /// </summary>
    public class EnvironmentController : MonoBehaviour
    {
        public int count;
        public float yRotation = 180.0f;

        private void Start()
        {
            transform.rotation = Quaternion.Euler(0.0f, yRotation, 0.0f);
            StartCoroutine(CRDestroyTimer());
        }

        IEnumerator CRDestroyTimer()
        {
            if (PlayerPrefs.GetString(GameManager.PLAYTYPE_KEY) == "SINGLEPLAY")
            {
                // Same rule as BackgroundEnvironment: gone when the manager is more than 3 past count.
                while (EnvironmentManager.Instance.count - count <= 3)
                {
                    yield return null;
                }
                Destroy(this.gameObject);
            }
        }
    }
}
