/*
 * Drives one player avatar in a two-player Photon match: it dresses the avatar as the chosen
 * character, runs the intro jump onto the first plane, and turns left or right taps into timed
 * jumps along numbered planes. Start raises static events telling listeners whether this instance
 * is the local or the remote player, and then CreateNetworkPlayer copies the character's stats
 * into fields used later. On the owning client, ButtonClick starts CRButtonClick, which moves the
 * avatar through CRMovePlayer and then calls OnJumpAnimation to resolve the landing, plane items,
 * pending attacks and back-steps. OnJumpAnimation also updates the jump index shared through
 * NetworkGameManager. Progress and failure effects reach the other client through RPCs.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using Photon;

public class NetworkPlayerController : PunBehaviour
{
    /// <summary>
    /// Local copy of the character categories; CreateNetworkPlayer maps any Character.Category
    /// other than Normal or Zigzag to FourColor.
    /// </summary>
    public enum Category
    {
        Normal,
        Zigzag,
        FourColor
    }

    [Header("네트워크 공격 타입")]
    public AttackType attackType;

    [Header("부모 오브젝트 스크립트")]
    public NetworkPlayerCollider networkPlayerCollider;

    [Header("플레이어 부모 오브젝트")]
    public GameObject parentPlayer;

    [Header("플레이어 채팅")]
    public GameObject charChat;
    public GameObject chatChange;
    public GameObject chatGoBack;
    public GameObject chatFail;

    [Header("애니메이션")]
    public Animator playerAnimator;
    public AnimationClip jumpAnimation;
    public AnimationClip buttonChangeAnimation;
    public AnimationClip winAnimation;
    public AnimationClip loseAnimation;

    [Header("네트워크 플레이 점프 실패 파티클")]
    public GameObject networkJumpFailedPrefab;

    [Header("뒤로 돌아가기 장애물 데미지 파티클 프리팹")]
    public GameObject backstepParticlePrefab;

    [Header("버튼 교환 장애물 데미지 파티클 프리팹")]
    public GameObject buttonChangeParticlePrefab;

    [HideInInspector]
    public int forceJumpDistance;
    /// <summary>
    /// Set when a back-step move starts and cleared once currentJumpIndex reaches currentPlaneIndex
    /// + 1; while set, OnJumpAnimation returns before its back-step and SetPlaneIndex steps.
    /// </summary>
    [HideInInspector]
    public bool ingForceJump;
    [HideInInspector]
    public bool ingSpecial;
    /// <summary>
    /// CRButtonClick sets exactly one of this pair per recognised tap, and OnJumpAnimation compares
    /// them with the landed plane's side to detect a failed jump.
    /// </summary>
    [HideInInspector]
    public bool isLeftButtonHitted;
    [HideInInspector]
    public bool isRightButtonHitted;
    [HideInInspector]
    public bool ingLeftButtonHitted;
    [HideInInspector]
    public bool ingRightButtonHitted;
    /// <summary>
    /// Cleared as soon as a jump starts and set again near the end of OnJumpAnimation, so taps made
    /// mid-jump are ignored.
    /// </summary>
    [HideInInspector]
    public bool enableJump;
    /// <summary>
    /// True for the jumpFailedTime seconds that JumpFailed runs, blocking ButtonClick.
    /// </summary>
    [HideInInspector]
    public bool disableTouch;
    [HideInInspector]
    public Category characterMainCategory;
    [HideInInspector]
    public Category characterSubCategory;

    /// <summary>
    /// Penalty in seconds: the manager's failedTime plus the character's MinusJumpFailedTime, so a
    /// failedTime of 2 and a modifier of -0.5 gives 1.5.
    /// </summary>
    [HideInInspector]
    public float jumpFailedTime;
    [HideInInspector]
    public float attackedStopTime;
    [HideInInspector]
    public float hiddenBlindTime;
    /// <summary>
    /// Smaller of the stored POPGUN count and the character's cap; a value of zero or below
    /// switches the rainbow outline off.
    /// </summary>
    [HideInInspector]
    public int itemAvailableCount;

    /// <summary>
    /// Captured in Start after the avatar is set up; Update uses this pair to counter the player's
    /// yaw on the chat bubble.
    /// </summary>
    [HideInInspector]
    public float chatDefalutRotationY;
    [HideInInspector]
    public float playerDefalutRotationY;
    [HideInInspector]
    public bool IsMine;
    [HideInInspector]
    public bool isCameraFollow = true;
    /// <summary>
    /// Pending attack tag read and reset by OnJumpAnimation: "None", "Stop", "Hidden", "GoBack" or
    /// "Change".
    /// </summary>
    [HideInInspector]
    public string wasAttacked = "None";
    
    /// <summary>
    /// These events start with empty handlers, so raising them with no subscribers is harmless.
    /// </summary>
    public static event Action<NetworkPlayerController, Transform, bool> NewCameraSetting = (a, b, c) => { };
    /// <summary>
    /// This event has no default handler, so at least one subscriber must exist before
    /// OnJumpAnimation raises it.
    /// </summary>
    public static event Action ButtonChangeEvent;

    public static event Action<NetworkPlayerController> ItsMyPlayer = (a) => { };
    public static event Action<NetworkPlayerController> ItsYourPlayer = (a) => { };

    /// <summary>
    /// IsMine is set before CreateNetworkPlayer runs because that method only updates the HUD when
    /// IsMine is true; the default yaws are read after the avatar is built.
    /// </summary>
    void Start()
    {
        // 자신 또는 상대 화면, 실제 게임 플레이 하는 의미 없는 오브젝트
        if (photonView.isMine)
        {
            bool isMaster = PhotonNetwork.isMasterClient;

            NewCameraSetting(GetComponent<NetworkPlayerController>(), transform, isMaster);
            ItsMyPlayer(GetComponent<NetworkPlayerController>());
            IsMine = true;
        }
        // 실제 플레이는 실질적인 플레이어
        else
        {
            ItsYourPlayer(GetComponent<NetworkPlayerController>());
            IsMine = false;
        }

        CreateNetworkPlayer();
        chatDefalutRotationY = charChat.transform.localEulerAngles.y;
        playerDefalutRotationY = parentPlayer.transform.localEulerAngles.y;
    }
    /// <summary>
    /// Marks the UI's player as created and subscribes to game-state changes; OnDisable undoes both
    /// so a disabled controller no longer receives NewGameEvent.
    /// </summary>
    void OnEnable()
    {
        NetworkUIController.Instance.isCreatedPlayer = true;
        NetworkGameManager.NewGameEvent += NewGameEvent;
    }

    void OnDisable()
    {
        NetworkUIController.Instance.isCreatedPlayer = false;
        NetworkGameManager.NewGameEvent -= NewGameEvent;

    }

    /// <summary>
    /// Offsets the bubble's local yaw by the opposite of the player's yaw change since Start: with
    /// chat default 0, player default 90 and player now at 0, the bubble gets 0 + (90 - 0) = 90.
    /// </summary>
    void Update()
    {
        charChat.transform.localEulerAngles = new Vector3(charChat.transform.localEulerAngles.x,
            chatDefalutRotationY + (playerDefalutRotationY - parentPlayer.transform.localEulerAngles.y),
            charChat.transform.localEulerAngles.z);
    }

    /// <summary>
    /// The local player reads its character name from PlayerPrefs and the remote one from the
    /// manager's otherCharacterName. Both character lists are scanned in full, so a later match
    /// overwrites an earlier one. With no match, currentCharacter keeps whatever it held before.
    /// Each controller instance writes the same CharacterManager.currentCharacter, so the value
    /// left behind comes from whichever instance ran last.
    /// </summary>
    public void CreateNetworkPlayer()
    {
        string characterName;

        if (photonView.isMine)
            characterName = PlayerPrefs.GetString(QuasaBex.CharacterManager.CURRENT_CHARACTER_KEY);
        else
            characterName = NetworkGameManager.Instance.otherCharacterName;

        for (int i = 0; i < QuasaBex.CharacterManager.Instance.totalCharacter.listNormalCharacter.Count; i++)
        {
            Character nowChar = QuasaBex.CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>();
            if (nowChar.englishName == characterName)
            {
                GameObject selectChar = QuasaBex.CharacterManager.Instance.totalCharacter.listNormalCharacter[i];
                Mesh charMesh = selectChar.GetComponent<MeshFilter>().sharedMesh;
                Material charMat = selectChar.GetComponent<Renderer>().sharedMaterial;

                gameObject.GetComponent<MeshFilter>().mesh = charMesh;
                gameObject.GetComponent<MeshRenderer>().material = charMat;
                QuasaBex.CharacterManager.Instance.currentCharacter = selectChar;
                // The collider is given the character's shared material, while this renderer
                // receives its own instanced copy through the material property.
                networkPlayerCollider.originalMaterial = selectChar.GetComponent<MeshRenderer>().sharedMaterial;
            }
        }

        for (int i = 0; i < QuasaBex.CharacterManager.Instance.totalCharacter.listUniqueCharacter.Count; i++)
        {
            Character nowChar = QuasaBex.CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>();
            if (nowChar.englishName == characterName)
            {
                GameObject selectChar = QuasaBex.CharacterManager.Instance.totalCharacter.listUniqueCharacter[i];
                Mesh charMesh = selectChar.GetComponent<MeshFilter>().sharedMesh;
                Material charMat = selectChar.GetComponent<Renderer>().sharedMaterial;

                gameObject.GetComponent<MeshFilter>().mesh = charMesh;
                gameObject.GetComponent<MeshRenderer>().material = charMat;
                QuasaBex.CharacterManager.Instance.currentCharacter = selectChar;
                networkPlayerCollider.originalMaterial = selectChar.GetComponent<MeshRenderer>().sharedMaterial;
            }
        }
      
        // Stats are read from currentCharacter, which the loops above have just set for this
        // player.
        Character networkCharacter = QuasaBex.CharacterManager.Instance.currentCharacter.GetComponent<Character>();

        if (networkCharacter.mainCategory == Character.Category.Normal)
        {
            characterMainCategory = Category.Normal;
        }
        else if (networkCharacter.mainCategory == Character.Category.Zigzag)
        {
            characterMainCategory = Category.Zigzag;
        }
        else
        {
            characterMainCategory = Category.FourColor;
        }

        // Same mapping as the main category, applied to the character's sub-category.
        if (networkCharacter.SubCategory() == Character.Category.Normal)
        {
            characterSubCategory = Category.Normal;
        }
        else if (networkCharacter.SubCategory() == Character.Category.Zigzag)
        {
            characterSubCategory = Category.Zigzag;
        }
        else
        {
            characterSubCategory = Category.FourColor;
        }
       

        jumpFailedTime = NetworkGameManager.Instance.failedTime + networkCharacter.MinusJumpFailedTime();
        attackedStopTime = networkCharacter.AttackedStopTime();
        hiddenBlindTime = networkCharacter.HiddenBlindTime();

        // Clamps the stored count to the character's cap: 5 stored with a cap of 3 gives 3, and 2
        // stored gives 2. A missing key reads as 0.
        if (PlayerPrefs.GetInt("POPGUN") > networkCharacter.multiplayAbility.itemAvailableCount)
            itemAvailableCount = networkCharacter.multiplayAbility.itemAvailableCount;
        else
            itemAvailableCount = PlayerPrefs.GetInt("POPGUN");

        // Only the owning client touches the HUD; the remote avatar still gets its stats but
        // leaves the UI alone.
        if (IsMine)
        {
            NetworkUIController.Instance.specialAmount.text = itemAvailableCount.ToString();

            // The rainbow outline and the on colour are shown when the category matches the
            // current map, and hidden with the off colour otherwise.
            if (characterMainCategory == Category.Normal)
            {
                if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Normal)
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(true);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.onColor;
                }
                else
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(false);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.offColor;
                }
            }
            else if (characterMainCategory == Category.Zigzag)
            {
                if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Zigzag)
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(true);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.onColor;
                }
                else
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(false);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.offColor;
                }
            }
            else
            {
                if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.FourColor)
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(true);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.onColor;
                }
                else
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(false);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.offColor;
                }
            }

            // This block runs after the main-category block and sets the same two UI elements, so
            // its result replaces the one above.
            if (characterSubCategory == Category.Normal)
            {
                if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Normal)
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(true);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.onColor;
                }
                else
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(false);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.offColor;
                }
            }
            else if (characterSubCategory == Category.Zigzag)
            {
                if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.Zigzag)
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(true);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.onColor;
                }
                else
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(false);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.offColor;
                }
            }
            else
            {
                if (NetworkGameManager.Instance.gameMap == NetworkGameManager.GameMap.FourColor)
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(true);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.onColor;
                }
                else
                {
                    NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(false);
                    NetworkUIController.Instance.offensiveDefaultOutline.GetComponent<Image>().color = NetworkUIController.Instance.offColor;
                }
            }

            // Without any items the outline is hidden whatever the category checks decided.
            if (itemAvailableCount <= 0)
                NetworkUIController.Instance.rainbowOffensiveButtonOutline.SetActive(false);
        }

        // Copies the character's attack type; any value other than the four listed becomes None.
        if (networkCharacter.multiplayAbility.attackType == AttackType.Change)
            attackType = AttackType.Change;

        else if (networkCharacter.multiplayAbility.attackType == AttackType.GoBack)
            attackType = AttackType.GoBack;

        else if (networkCharacter.multiplayAbility.attackType == AttackType.Hidden)
            attackType = AttackType.Hidden;

        else if (networkCharacter.multiplayAbility.attackType == AttackType.Stop)
            attackType = AttackType.Stop;

        else
            attackType = AttackType.None;
    }

    /// <summary>
    /// Only the Play state triggers anything; GameOver is accepted and ignored.
    /// </summary>
    public void NewGameEvent(NetworkGameManager.State _state)
    {
        switch (_state)
        {
            case NetworkGameManager.State.Play:
                GameStartAnimation();
                break;
            case NetworkGameManager.State.GameOver:
                break;
        }
    }

    /// <summary>
    /// The intro is only animated by the owning client, which then drives the countdown.
    /// </summary>
    public void GameStartAnimation()
    {
        Debug.Log("Start Animation");
        if (photonView.isMine)
            StartCoroutine(CRGameStartAnimation());
    }

    /// <summary>
    /// Waits for the manager to report the player as created, pauses 2 s, turns to yaw 90, pauses 1
    /// s, then slides the avatar onto the First Plane over the jump clip's length.
    /// </summary>
    IEnumerator CRGameStartAnimation()
    {
        while (!NetworkGameManager.Instance.isCreatedPlayer)
            yield return null;

        yield return new WaitForSeconds(2);

        parentPlayer.transform.rotation = Quaternion.Euler(0, 90, 0);

        yield return new WaitForSeconds(1);

        float timeRun = jumpAnimation.length;
        // The end point is the plane's centre lifted by half its Y scale.
        float scaleY = GameObject.Find("Parent Plane").transform.Find("First Plane").transform.localScale.y / 2;

        Vector3 startPos = parentPlayer.transform.position;
        Vector3 endPos = GameObject.Find("Parent Plane").transform.Find("First Plane").transform.position + Vector3.up * scaleY;
        
        // On the last frame t can pass timeRun, but Vector3.Lerp clamps its fraction to 1, so the
        // avatar ends exactly at endPos.
        float t = 0;
        while (t < timeRun)
        {
            t += Time.deltaTime;
            float fraction = t / timeRun;
            parentPlayer.transform.position = Vector3.Lerp(startPos, endPos, fraction);
            yield return null;
        }

        // In dual mode with an opponent present, the countdown waits until the opponent reports
        // being on the first plane or the opponent has gone.
        if (NetworkGameManager.Instance.isDual && NetworkGameManager.Instance.thereIsAPlayer)
        {
            bool allPlayerReady = false;

            while (!allPlayerReady)
            {
                if (NetworkGameManager.Instance.onFirstPlaneOtherPlayer)
                    allPlayerReady = true;

                if (!NetworkGameManager.Instance.thereIsAPlayer)
                    allPlayerReady = true;

                yield return null;
            }
        }

        Debug.Log("Network Player Controller : 카운트다운");
        NetworkGameManager.Instance.ReadyCount();
    }

    /// <summary>
    /// A tap only counts when jumping is allowed, no failure penalty is running, and the game has
    /// started but not ended.
    /// </summary>
    public void ButtonClick(string buttonName)
    {
        if (enableJump && !disableTouch)
        {
            if (NetworkGameManager.Instance.isGameStart && !NetworkGameManager.Instance.isGameEnd)
                StartCoroutine(CRButtonClick(buttonName));
        }
    }

    /// <summary>
    /// Rechecks enableJump and that a plane remains ahead, then clears enableJump before anything
    /// else so a second tap is rejected. A name other than the two buttons still jumps, keeping the
    /// previous left/right flags.
    /// </summary>
    IEnumerator CRButtonClick(string buttonName)
    {
        if (NetworkGameManager.Instance.currentJumpIndex < NetworkGameManager.Instance.MaxPlaneAmount() && enableJump)
        {
            enableJump = false;

            if (buttonName == "LeftButton")
            {
                isLeftButtonHitted = true;
                isRightButtonHitted = false;

                QuasaBex.SoundManager.Instance.PlaySound(QuasaBex.SoundManager.Instance.jump, true, 1);
            }
            else if (buttonName == "RightButton")
            {
                isLeftButtonHitted = false;
                isRightButtonHitted = true;

                QuasaBex.SoundManager.Instance.PlaySound(QuasaBex.SoundManager.Instance.jump, true, 1);
            }

            PlayAnimation(jumpAnimation);
            MovePlayer(jumpAnimation.length);

            // Waits as long as the move coroutine runs, so the landing is resolved once the avatar
            // reaches the next plane.
            yield return new WaitForSeconds(jumpAnimation.length);
            OnJumpAnimation();
        }

        yield return null;
    }

    /// <summary>
    /// distance is relative to the current jump index; a negative value moves the avatar back.
    /// </summary>
    public void MovePlayer(float timeRun, int distance = 1)
    {
        StartCoroutine(CRMovePlayer(timeRun, distance));
    }

    /// <summary>
    /// Target planes are children of "Created Plane" named by number: index 4 with distance 1
    /// targets "5", and index 10 with distance -3 targets "7".
    /// </summary>
    IEnumerator CRMovePlayer(float timeRun, int distance = 1)
    {
        string nextPlaneName = (NetworkGameManager.Instance.currentJumpIndex + distance).ToString();
        float scaleY = GameObject.Find("Parent Plane").transform.Find("Created Plane").transform.Find(nextPlaneName).transform.localScale.y / 2;

        Vector3 startPos = parentPlayer.transform.position;
        Vector3 endPos = GameObject.Find("Parent Plane").transform.Find("Created Plane").transform.Find(nextPlaneName).transform.position + Vector3.up * scaleY;

        float t = 0;
        while (t < timeRun)
        {
            t += Time.deltaTime;
            float fraction = t / timeRun;
            parentPlayer.transform.position = Vector3.Lerp(startPos, endPos, fraction);
            yield return null;
        }
    }

    /// <summary>
    /// Runs only from the owning client's landing logic: it blocks touch, stretches the particle
    /// lifetime to the penalty, tells the other client to show the effect, and restores touch after
    /// the penalty.
    /// </summary>
    IEnumerator JumpFailed()
    {
        ParticleSystem jumpFailedParticle = networkJumpFailedPrefab.GetComponent<ParticleSystem>();
        var jumpFailedTimeParticleMain = jumpFailedParticle.main;
        disableTouch = true;

        networkJumpFailedPrefab.SetActive(true);

        jumpFailedTimeParticleMain.startLifetime = jumpFailedTime;
        jumpFailedParticle.Play();

        photonView.RPC("JumpFailedParticle", PhotonTargets.Others);

        // This WaitForSeconds is built before the first yield, so it uses whatever jumpFailedTime
        // holds when StartCoroutine is called.
        yield return new WaitForSeconds(jumpFailedTime);

        disableTouch = false;
        networkJumpFailedPrefab.SetActive(false);
    }

    /// <summary>
    /// Only remote copies react, and they wait this copy's own jumpFailedTime rather than any value
    /// sent by the caller.
    /// </summary>
    [PunRPC]
    public void JumpFailedParticle()
    {
        if (!photonView.isMine)
        {
            StartCoroutine(CRJumpFailedParticle());
        }
    }

    IEnumerator CRJumpFailedParticle()
    {
        networkJumpFailedPrefab.SetActive(true);
        networkJumpFailedPrefab.GetComponent<ParticleSystem>().Play();

        yield return new WaitForSeconds(jumpFailedTime);

        networkJumpFailedPrefab.SetActive(false);
    }

    /// <summary>
    /// Stores the opponent's progress for the score sliders.
    /// </summary>
    [PunRPC]
    public void RPCOtherPlayerJumpIndex(int other)
    {
        NetworkGameManager.Instance.otherPlayerJumpIndex = other;
    }

    /// <summary>
    /// Each client fills both sliders from its own manager's values.
    /// </summary>
    [PunRPC]
    public void RPCDisplayNetworkScore()
    {
        NetworkUIController.Instance.mySlider.value = NetworkGameManager.Instance.currentJumpIndex;
        NetworkUIController.Instance.otherSlider.value = NetworkGameManager.Instance.otherPlayerJumpIndex;
    }

    /// <summary>
    /// Resolves a finished jump. The landed plane is named currentJumpIndex + 1, and the next plane
    /// is looked up only while one remains, staying null otherwise. Afterwards the landed plane's
    /// children are removed and the avatar turns to face the next plane. A pending GoBack or a BACK
    /// OFF plane moves the avatar back and sets ingForceJump.
    /// </summary>
    void OnJumpAnimation()
    {
        bool backOffShort = false;
        GameObject tempCreatedPlane = GameObject.Find("Parent Plane").transform.Find("Created Plane").gameObject;
        // 지금 플레이어가 위치한 발판
        PlaneController nowPlane = tempCreatedPlane.transform.Find(
            (NetworkGameManager.Instance.CurrentJumpIndex + 1).ToString()).GetComponent<PlaneController>();
        // 다음 발판
        PlaneController nextPlane = null;
        if (NetworkGameManager.Instance.currentJumpIndex < NetworkGameManager.Instance.MaxPlaneAmount() - 1)
            nextPlane = tempCreatedPlane.transform.Find((NetworkGameManager.Instance.currentJumpIndex + 2).ToString()).GetComponent<PlaneController>();
        GameObject parentPlane = tempCreatedPlane.transform.Find(
            (NetworkGameManager.Instance.currentJumpIndex + 1).ToString()).gameObject;



        bool backStep = false;

        // The jump fails when the tapped side is the opposite of the plane's side or a Stop attack
        // is pending; the landing below still advances the index afterwards.
        if (nowPlane.plane == "LeftPlane" && isRightButtonHitted ||
            nowPlane.plane == "RightPlane" && isLeftButtonHitted ||
            nowPlane.plane == "LeftSecondPlane" && isRightButtonHitted ||
            nowPlane.plane == "RightSecondPlane" && isLeftButtonHitted ||
            wasAttacked == "Stop")     // 발판 없는 곳으로 점프를 뛴 경우
        {
            NetworkGameManager.Instance.networkCameraController.ShakeCamera(0);
            // A Stop attack temporarily replaces the penalty with the opponent's attackedStopTime.
            // JumpFailed reads the value synchronously before its first yield, so restoring it on
            // the next line is safe for that run.
            float temptime = jumpFailedTime;
            if (wasAttacked == "Stop")
            {
                jumpFailedTime = NetworkGameManager.Instance.networkOtherPlayerController.attackedStopTime;
            }

            StartCoroutine(JumpFailed());
            jumpFailedTime = temptime;

            if (wasAttacked != "Stop")
            {
                NetworkUIController.Instance.StartCharacterChating("Fail");
            }

            
            if (wasAttacked == "Stop")
            {
                wasAttacked = "None";
            }
        }

        nowPlane.GetComponent<MeshRenderer>().material.color = Color.gray;
        // The index is taken from the landed plane's planeNumber, then sent to the opponent and
        // used to refresh the sliders on both clients.
        NetworkGameManager.Instance.CurrentJumpIndex = nowPlane.planeNumber;
        photonView.RPC("RPCOtherPlayerJumpIndex", PhotonTargets.Others, NetworkGameManager.Instance.currentJumpIndex);
        photonView.RPC("RPCDisplayNetworkScore", PhotonTargets.All);

        // Plane items only apply when no GoBack or Change attack is pending; a pending Hidden is
        // simply cleared here.
        if (wasAttacked == "None" || wasAttacked == "Hidden" || wasAttacked == "Stop")
        {
            wasAttacked = "None";

            if (nowPlane.onPlane == "COIN")
            {
                nowPlane.onPlane = "NONE";
                QuasaBex.SoundManager.Instance.PlaySound(QuasaBex.SoundManager.Instance.hitItem, true, 1);
            }

            else if (nowPlane.onPlane == "EXCHANGE BUTTON")
            {
                nowPlane.onPlane = "NONE";
                NetworkGameManager.Instance.networkCameraController.ShakeCamera(1);

                // Four-button mode reshuffles through the manager; otherwise the left/right
                // reversal flag is toggled and the plane buttons are repositioned.
                if (NetworkGameManager.Instance.applyFourButton())
                {
                    NetworkGameManager.Instance.FourColorButtonChanger();
                }
                else
                {
                    if (NetworkGameManager.Instance.reversalButton)
                        NetworkGameManager.Instance.reversalButton = false;
                    else
                        NetworkGameManager.Instance.reversalButton = true;

                    NetworkGameManager.Instance.CheckPlaneButtonLocation();
                }
                ButtonChangeEvent();
                StartCoroutine(CRButtonChangerParticle());

                QuasaBex.SoundManager.Instance.PlaySound(QuasaBex.SoundManager.Instance.buttonChange, true, 1);
                NetworkUIController.Instance.StartCharacterChating("Change");
            }

            else if (nowPlane.onPlane == "BACK OFF")
            {
                nowPlane.onPlane = "NONE";
                backStep = true;

                NetworkGameManager.Instance.networkCameraController.ShakeCamera(1);
                StartCoroutine(CRBackOffParticle());

                QuasaBex.SoundManager.Instance.PlaySound(QuasaBex.SoundManager.Instance.backOff, true, 1);
                NetworkUIController.Instance.StartCharacterChating("Go Back");
            }
        }

        else if (wasAttacked == "GoBack")
        {
            wasAttacked = "None";

            // 일단 공격으로 이전된 발판과는 다르지만 under bar로 나타나기에...
            nowPlane.onPlane = "NONE";

            // A GoBack attack only moves the avatar back once currentPlaneIndex is above 3, so the
            // first planes are exempt.
            if (NetworkGameManager.Instance.currentPlaneIndex > 3)
            {
                backStep = true;
                backOffShort = true;

                StartCoroutine(CRBackOffParticle());

                QuasaBex.SoundManager.Instance.PlaySound(QuasaBex.SoundManager.Instance.backOff, true, 1);
                NetworkUIController.Instance.StartCharacterChating("Go Back");
            }
        }

        else if (wasAttacked == "Change")
        {
            wasAttacked = "None";
            nowPlane.onPlane = "NONE";

            if (NetworkGameManager.Instance.applyFourButton())
            {
                NetworkGameManager.Instance.FourColorButtonChanger();
            }
            else
            {
                if (NetworkGameManager.Instance.reversalButton)
                    NetworkGameManager.Instance.reversalButton = false;
                else
                    NetworkGameManager.Instance.reversalButton = true;

                NetworkGameManager.Instance.CheckPlaneButtonLocation();
            }

            ButtonChangeEvent();
            StartCoroutine(CRButtonChangerParticle());

            QuasaBex.SoundManager.Instance.PlaySound(QuasaBex.SoundManager.Instance.buttonChange, true, 1);
            NetworkUIController.Instance.StartCharacterChating("Change");
        }
        
        // Clears whatever objects sit on the landed plane, such as collected items.
        foreach (Transform child in parentPlane.transform)
        {
            Destroy(child.gameObject);
        }

        // The avatar faces the next plane: yaw 0 for a forward plane, otherwise 90. This is
        // skipped on a back-step and when no plane remains, where nextPlane is null.
        if (!backStep && NetworkGameManager.Instance.currentJumpIndex < NetworkGameManager.Instance.MaxPlaneAmount())
        {
            if (nextPlane.direction == Vector3.forward)
            {
                parentPlayer.transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                parentPlayer.transform.rotation = Quaternion.Euler(0, 90, 0);
            }
        }

        // The forced move ends when the index is back at currentPlaneIndex + 1.
        if (NetworkGameManager.Instance.currentJumpIndex == NetworkGameManager.Instance.currentPlaneIndex + 1)
        {
            if (ingForceJump)
                ingForceJump = false;
        }
        // Jumping is re-enabled before the early return, so taps work again even while a forced
        // move is in progress.
        enableJump = true;

        if (ingForceJump)
            return;


        if (backStep)
        {
            int distance;

            // Random.Range with int bounds excludes the maximum, giving 2 or 3; from index 10 a
            // draw of 3 moves to plane "7" and sets the index to 7.
            if (backOffShort)
            {
                backOffShort = false;
                // 2~3칸 뒤로 가기
                distance = UnityEngine.Random.Range(2, 4);

                MovePlayer(jumpAnimation.length, distance * -1);
                NetworkGameManager.Instance.CurrentJumpIndex = NetworkGameManager.Instance.currentJumpIndex + (distance * -1);
            }
            else
            {
                // backStepDistance is added as is, so a negative value moves back and distance
                // holds its size for the recolour loop; index 10 with -2 goes to 8.
                distance = nowPlane.backStepDistance * -1;

                MovePlayer(jumpAnimation.length, nowPlane.backStepDistance);
                NetworkGameManager.Instance.CurrentJumpIndex = NetworkGameManager.Instance.currentJumpIndex + nowPlane.backStepDistance;
            }

            ingForceJump = true;

            photonView.RPC("RPCOtherPlayerJumpIndex", PhotonTargets.Others, NetworkGameManager.Instance.currentJumpIndex);
            photonView.RPC("RPCDisplayNetworkScore", PhotonTargets.All);

            // Restores the original colour of the planes the avatar was pushed back over: from 8
            // with distance 2 these are "9" and "10".
            for (int i = 0; i < distance; i++)
            {
                GameObject tempPlane = tempCreatedPlane.transform.Find((NetworkGameManager.Instance.currentJumpIndex + (i + 1)).ToString()).gameObject;

                tempPlane.GetComponent<MeshRenderer>().material.color = tempPlane.GetComponent<PlaneController>().planeColor;
            }
        }
        // Hands the final index to the manager after any back-step adjustment.
        NetworkGameManager.Instance.SetPlaneIndex = NetworkGameManager.Instance.currentJumpIndex;
    }

    /// <summary>
    /// Plays the Animator state that has the same name as the clip.
    /// </summary>
    public void PlayAnimation(AnimationClip animation)
    {
        playerAnimator.Play(animation.name);
    }

    /// <summary>
    /// The effect is parented to the avatar so it follows it, and is destroyed after the particle
    /// system's main duration.
    /// </summary>
    IEnumerator CRBackOffParticle()
    {
        GameObject damageParticle = Instantiate(backstepParticlePrefab, parentPlayer.transform.position, Quaternion.identity);
        damageParticle.transform.SetParent(parentPlayer.transform);

        float particleDuration = damageParticle.GetComponent<ParticleSystem>().main.duration;
        yield return new WaitForSeconds(particleDuration);

        Destroy(damageParticle);
    }

    /// <summary>
    /// The effect sits 1.5 units below the avatar and lives for the length of the button-change
    /// clip.
    /// </summary>
    IEnumerator CRButtonChangerParticle()
    {
        GameObject damageParticle = Instantiate(buttonChangeParticlePrefab, parentPlayer.transform.position, Quaternion.identity);
        damageParticle.transform.SetParent(parentPlayer.transform);
        damageParticle.transform.localPosition = new Vector3(0f, -1.5f, 0f);

        yield return new WaitForSeconds(buttonChangeAnimation.length);
        Destroy(damageParticle);
    }
}
