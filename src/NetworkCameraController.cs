/*
 * Places a follow camera at a preset spot near the local player and eases it toward the player on
 * the X and Z axes. When NewCameraSetting fires, ConnectScriptAndTransform stores the player
 * controller and transform and puts the camera 10 units back on X and Z from player1 or player2.
 * It then calls NetworkGamePlay, which records the starting player-to-camera offsets and sets
 * isPlaying. From then on, FixedUpdate moves the camera only when those offsets drift by at least
 * 1 unit. Update adds a random X/Y shake while shakeTimer is non-negative, and ShakeCamera sets
 * the strength and duration of that shake.
 */
using UnityEngine;

public class NetworkCameraController : Photon.PunBehaviour
{
    private NetworkPlayerController networkPlayerController;
    private Transform playerTransform;
    private Vector3 newPosition;
    private float initialDeltaZ;
    private float initialDeltaX;
    /// <summary>
    /// Base point for the camera, copied from player1 or player2 in ConnectScriptAndTransform.
    /// </summary>
    private Vector3 originalPos = Vector3.zero;
    [Header("플레이어 위치")]
    public Vector3 player1;
    public Vector3 player2;

    /// <summary>
    /// Counts down in Update; the shake keeps running while it is zero or above.
    /// </summary>
    private float shakeTimer;
    private float shakeAmount;
    /// <summary>
    /// While true, in-play shakes from ShakeCamera(1) are ignored so they cannot cut short the
    /// game-over shake.
    /// </summary>
    private bool ingFailShake;

    /// <summary>
    /// Stays false until NetworkGamePlay runs, so FixedUpdate does nothing before a player is
    /// connected.
    /// </summary>
    private bool isPlaying;

    [Range(1, 10)]
    public float cameraFollowSpeed = 1;

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled camera is never called
        // by these static events.
        NetworkPlayerController.NewCameraSetting += ConnectScriptAndTransform;
        NetworkGameManager.NewGameEvent += NewGameEvent;
    }

    private void OnDisable()
    {
        NetworkPlayerController.NewCameraSetting -= ConnectScriptAndTransform;
        NetworkGameManager.NewGameEvent -= NewGameEvent;
    }

    private void FixedUpdate()
    {
        if (!isPlaying)
        {
            return;
        }

        // playerTransform is set together with networkPlayerController in
        // ConnectScriptAndTransform, so checking one is enough here.
        if (networkPlayerController != null && networkPlayerController.isCameraFollow)
        {
            // Offsets are taken from the camera's current position, matching how NetworkGamePlay
            // measured initialDeltaX and initialDeltaZ.
            float deltaZ = playerTransform.position.z - this.transform.position.z;
            float deltaX = playerTransform.position.x - this.transform.position.x;

            // 플레이어의 위치 변화 감지
            if (Mathf.Abs(deltaZ - initialDeltaZ) >= 1f)
            {
                // Under 1 unit of drift the camera holds still. For example, with initialDeltaZ
                // 10, deltaZ 13, speed 1 and a 0.02 s step, Z grows by 3 × 1 × 0.02 = 0.06 in that
                // step.
                newPosition.z = newPosition.z + ((deltaZ - initialDeltaZ) * cameraFollowSpeed * Time.deltaTime);
            }
            if (Mathf.Abs(deltaX - initialDeltaX) >= 1f)
            {
                newPosition.x = newPosition.x + ((deltaX - initialDeltaX) * cameraFollowSpeed * Time.deltaTime);
            }
            // Writing the tracked newPosition replaces any shake offset that Update added since
            // the last step, so shakes do not build into lasting drift while following.
            transform.position = newPosition;
        }

        // Landscape screens get size 6 and portrait screens get 12. This needs a Camera on the
        // same object and runs only once isPlaying is set.
        if (Screen.width > Screen.height)
        {
            gameObject.GetComponent<Camera>().orthographicSize = 6f;
        }
        else
        {
            gameObject.GetComponent<Camera>().orthographicSize = 12f;
        }
    }

    /// <summary>
    /// 카메라의 흔들림 연산
    /// </summary>
    private void Update()
    {
        if (shakeTimer >= 0)
        {
            // insideUnitCircle is two-dimensional, so the shake moves only X and Y and leaves Z
            // alone.
            Vector3 shakePosition = Random.insideUnitCircle * shakeAmount;
            transform.position += shakePosition;
            shakeTimer -= Time.deltaTime;
        }
        else
        {
            // When the timer runs out, the game-over lock is cleared so that in-play shakes work
            // again.
            if (ingFailShake)
            {
                ingFailShake = false;
            }
        }
    }

    /// <summary>
    /// 게임 상태 변화 이벤트
    /// </summary>
    /// <param name="_state"></param>
    public void NewGameEvent(NetworkGameManager.State _state)
    {
        // Every case only breaks, so no game state changes the camera here.
        switch (_state)
        {
            default:
                break;
            case NetworkGameManager.State.Lobby:
                break;
            case NetworkGameManager.State.Ready:

                break;
            case NetworkGameManager.State.Play:
                break;
            case NetworkGameManager.State.GameOver:

                break;
        }
    }

    public void ConnectScriptAndTransform(NetworkPlayerController _npc, Transform _pos, bool isMaster)
    {
        networkPlayerController = _npc;
        playerTransform = _pos;

        if (isMaster)
        {
            originalPos = player1;
        }
        else
        {
            originalPos = player2;
        }
        // For example, a player1 of (0, 10, 0) puts the camera at (-10, 10, -10).
        this.transform.position = new Vector3(originalPos.x - 10, originalPos.y, originalPos.z - 10);

        // This must come after the position is set, because NetworkGamePlay reads the camera's
        // current position.
        NetworkGamePlay();
    }

    public void NetworkGamePlay()
    {
        // Seeding newPosition from the current spot keeps the first FixedUpdate from jumping the
        // camera.
        newPosition = this.transform.position;
        // These offsets are measured from the camera, as FixedUpdate measures, so the 10-unit setback
        // is kept while following.
        initialDeltaX = playerTransform.position.x - this.transform.position.x;
        initialDeltaZ = playerTransform.position.z - this.transform.position.z;

        isPlaying = true;
    }

    /// <summary>
    /// 카메라 흔들기 0:게임오버시 1:게임플레이중
    /// </summary>
    public void ShakeCamera(int mode)
    {
        // Mode 0 gives a strong shake of 1 unit for 0.5 s and locks out mode 1. Mode 1 gives a
        // light shake of 0.2 for 0.2 s unless that lock is on. Any other value does nothing.
        switch (mode)
        {
            default: break;
            case 0:
                ingFailShake = true;
                shakeAmount = 1f;
                shakeTimer = 0.5f;
                break;
            case 1:
                if (!ingFailShake)
                {
                    shakeAmount = 0.2f;
                    shakeTimer = 0.2f;
                }
                break;
        }
    }
}
