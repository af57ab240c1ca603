/*
 * Picks random environment prefabs for the current map type and counts how far the main camera has
 * moved forward along Z. The three pick methods share one pattern: each reads
 * GameManager.Instance.map and draws a random element from the matching array of its own
 * EnvironmentPrefabs set, returning null for any other map. Awake publishes the instance, Start
 * records the camera's starting Z, and Update raises count whenever the camera gets zPosDistance
 * past the last recorded Z.
 */
using UnityEngine;

namespace QuasaBex
{
    public class EnvironmentManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the last instance to wake replaces any earlier one.
        /// </summary>
        public static EnvironmentManager Instance;
        public GameObject mainCam;
        public float zPosDistance;
        public int count;
        public float z;
        public float moveZPos;
        public EnvironmentPrefabs environmentPrefabs;
        public EnvironmentPrefabs backgroundEnvironment;
        public EnvironmentPrefabs secondBgEnvironment;

        [System.Serializable]
        public class EnvironmentPrefabs
        {
            public GameObject[] normal;
            public GameObject[] zigzag;
            public GameObject[] fourColor;
        }

        public GameObject MapEnvironment()
        {
            if (GameManager.Instance.map == Map.Normal)
            {
                // The int overload of Random.Range excludes its upper bound, so the index runs
                // from 0 to Length - 1. The array for the active map must not be empty.
                int rand = Random.Range(0, environmentPrefabs.normal.Length);
                return (environmentPrefabs.normal[rand]);
            }
            if (GameManager.Instance.map == Map.Zigzag)
            {
                int rand = Random.Range(0, environmentPrefabs.zigzag.Length);
                return (environmentPrefabs.zigzag[rand]);
            }
            if (GameManager.Instance.map == Map.FourColor)
            {
                int rand = Random.Range(0, environmentPrefabs.fourColor.Length);
                return (environmentPrefabs.fourColor[rand]);
            }
            return null;
        }

        public GameObject BackgroundEnvironment()
        {
            if (GameManager.Instance.map == Map.Normal)
            {
                int rand = Random.Range(0, backgroundEnvironment.normal.Length);
                return (backgroundEnvironment.normal[rand]);
            }
            if (GameManager.Instance.map == Map.Zigzag)
            {
                int rand = Random.Range(0, backgroundEnvironment.zigzag.Length);
                return (backgroundEnvironment.zigzag[rand]);
            }
            if (GameManager.Instance.map == Map.FourColor)
            {
                int rand = Random.Range(0, backgroundEnvironment.fourColor.Length);
                return (backgroundEnvironment.fourColor[rand]);
            }
            return null;
        }

        public GameObject SecondBackgroundEnvironment()
        {
            if (GameManager.Instance.map == Map.Normal)
            {
                int rand = Random.Range(0, secondBgEnvironment.normal.Length);
                return (secondBgEnvironment.normal[rand]);
            }
            if (GameManager.Instance.map == Map.Zigzag)
            {
                int rand = Random.Range(0, secondBgEnvironment.zigzag.Length);
                return (secondBgEnvironment.zigzag[rand]);
            }
            if (GameManager.Instance.map == Map.FourColor)
            {
                int rand = Random.Range(0, secondBgEnvironment.fourColor.Length);
                return (secondBgEnvironment.fourColor[rand]);
            }
            return null;
        }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // Sets the baseline that Update measures each step from.
            z = mainCam.transform.position.z;
        }

        private void Update()
        {
            moveZPos = mainCam.transform.position.z;
            // With z = 0 and zPosDistance = 10, a camera Z of 9.5 changes nothing, while 10.2 sets
            // z to 10.2 and count to 1, so the next step needs 20.2. Overshoot is not carried
            // forward, and count rises by at most one per frame.
            if ((z + zPosDistance) <= moveZPos)
            {
                z = moveZPos;
                count++;
            }
        }
    }
}
