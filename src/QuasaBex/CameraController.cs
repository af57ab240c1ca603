using UnityEngine;

namespace QuasaBex
{
    /// <summary>
    /// Single-play main camera, the twin of NetworkCameraController: keeps the offset it starts with
    /// from the player while PlayerController.isCameraFollow allows, and shakes on request.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        [Header("플레이어")]
        public PlayerController playerController;
        private Transform playerTransform;
        private Vector3 newPosition;
        private float initialDeltaZ;
        private float initialDeltaX;

        private float shakeTimer;
        private float shakeAmount;
        private bool ingFailShake;

        [Range(1, 10)]
        public float cameraFollowSpeed = 1;

        private void Start()
        {
            // Same lookup as PlaneController when the scene leaves the reference empty.
            if (playerController == null)
            {
                playerController = GameObject.Find("Parent Player").transform.Find("Player").GetComponent<PlayerController>();
            }
            playerTransform = playerController.transform;
            newPosition = transform.position;
            initialDeltaX = playerTransform.position.x - transform.position.x;
            initialDeltaZ = playerTransform.position.z - transform.position.z;
        }

        private void FixedUpdate()
        {
            if (playerController == null || !playerController.isCameraFollow)
            {
                return;
            }

            float deltaZ = playerTransform.position.z - this.transform.position.z;
            float deltaX = playerTransform.position.x - this.transform.position.x;

            // Drift under 1 unit is ignored as a dead zone, then closed proportionally.
            if (Mathf.Abs(deltaZ - initialDeltaZ) >= 1f)
            {
                newPosition.z = newPosition.z + ((deltaZ - initialDeltaZ) * cameraFollowSpeed * Time.deltaTime);
            }
            if (Mathf.Abs(deltaX - initialDeltaX) >= 1f)
            {
                newPosition.x = newPosition.x + ((deltaX - initialDeltaX) * cameraFollowSpeed * Time.deltaTime);
            }
            // Shake offsets added in Update are dropped here and never build up.
            transform.position = newPosition;
        }

        /// <summary>
        /// 카메라의 흔들림 연산
        /// </summary>
        private void Update()
        {
            if (shakeTimer >= 0)
            {
                Vector3 shakePosition = Random.insideUnitCircle * shakeAmount;
                transform.position += shakePosition;
                shakeTimer -= Time.deltaTime;
            }
            else
            {
                if (ingFailShake)
                {
                    ingFailShake = false;
                }
            }
        }

        /// <summary>
        /// 카메라 흔들기 0:실패(하트 감소)시 1:게임플레이중
        /// </summary>
        public void ShakeCamera(int mode)
        {
            switch (mode)
            {
                default: break;
                case 0:
                    ingFailShake = true;
                    shakeAmount = 1f;
                    shakeTimer = 0.5f;
                    break;
                case 1:
                    // A fail shake has priority; a gameplay shake cannot shorten or weaken it.
                    if (!ingFailShake)
                    {
                        shakeAmount = 0.2f;
                        shakeTimer = 0.2f;
                    }
                    break;
            }
        }
    }
}
