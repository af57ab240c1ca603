/*
 * Removes an obstacle when the player dies: while enabled, it listens to
 * PlayerController.PlayerDied and destroys its own GameObject.
 */
using UnityEngine;

namespace QuasaBex
{
    public class ObstacleController : MonoBehaviour
    {
        [Header("장애물 이름")]
        public string obstacleName;

        private void OnEnable()
        {
            PlayerController.PlayerDied += DestroyObject;
        }

        private void OnDisable()
        {
            PlayerController.PlayerDied -= DestroyObject;
        }

        private void DestroyObject()
        {
            Destroy(gameObject);
        }
    }
}
