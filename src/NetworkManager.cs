/*
 * Runs the Photon matchmaking lobby and the two-player waiting room for network games. Start
 * connects to Photon, and the lobby callbacks show either the random matching UI or the friend
 * matching UI. Joining or creating a room switches to the room panel, and both clients trade
 * character, name and record data through RPCs. Every frame, Update redraws the room panel from
 * shared NetworkGameManager state, with master and guest placing themselves in opposite slots, and
 * runs a countdown that removes a stalled player. The guest marks ready and picks the map, then
 * the master starts the round, which waits on obstacle setup before NetworkGameManager.GameStart
 * runs.
 */
using ExitGames.Client.Photon;
using Firebase.Auth;
using Firebase.Database;
using Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuasaBex;
using UnityEngine;

public class NetworkManager : PunBehaviour {
    /// <summary>
    /// Starts with an empty handler, so raising the event with no subscribers never hits a null
    /// delegate. It is raised with the new state whenever the lobby or room state changes.
    /// </summary>
    public static event Action<NetworkGameManager.State> NewGameEvent = (NetworkGameManager.State a) => { };

    /// <summary>
    /// Seconds left on the room countdown. RPCWaitingTimeReset sets it back to MaxWaitingTime, and
    /// UpdateWaitingTime lowers it each frame while two players wait.
    /// </summary>
    private float WaitingTime;
    /// <summary>
    /// Whether the guest has pressed ready. Only the ready and cancel RPCs change it, and both are
    /// sent to all, so both clients hold the same value.
    /// </summary>
    private bool GameReady;
    /// <summary>
    /// Gates the room logic in Update. It is set on joining or rematch and cleared by LeaveRoom.
    /// </summary>
    private bool InRoom;
    public PhotonLogLevel logLevel = PhotonLogLevel.Informational;
    /// <summary>
    /// Used as MaxPlayers for both random and friend rooms. The room panel logic assumes at most
    /// one other player.
    /// </summary>
    public byte MaxPlayersPerRoom = 2;
    public float MaxWaitingTime = 30;

    public Color MyColor = Color.yellow;
    public Color NormalColor = Color.white;

    private void Awake() {
        NetworkUIController.Instance.singlePlayButton.SetActive(true);
        PhotonNetwork.logLevel = logLevel;
    }

    private void Start() {
        // The version string is passed as the game version, so only clients reporting the same
        // version are matched together.
        PhotonNetwork.ConnectUsingSettings(VersionCheckManager.Instance.CurrentVersion);
    }

    #region 캐릭터 이미지로 변경
    /// <summary>
    /// Scans normal characters, then unique ones, comparing englishName with the saved current
    /// character. The last match wins, so a unique character with the same name overrides a normal
    /// one. If nothing matches, MyImage keeps its earlier value.
    /// </summary>
    public void GetMyCharacterImage() {
        string currentCharacterName = PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY);

        for (int i = 0; i < CharacterManager.Instance.totalCharacter.listNormalCharacter.Count; i++) {
            Character character = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>();
            if (character.englishName == currentCharacterName) {
                NetworkGameManager.Instance.MyImage = character.isImage;
            }
        }

        for (int i = 0; i < CharacterManager.Instance.totalCharacter.listUniqueCharacter.Count; i++) {
            Character character = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>();
            if (character.englishName == currentCharacterName) {
                NetworkGameManager.Instance.MyImage = character.isImage;
            }
        }
    }

    /// <summary>
    /// Same lookup as GetMyCharacterImage, but keyed by the opponent's character name received in
    /// RPCOtherCharacter, so it must run after that name is stored.
    /// </summary>
    public void GetOtherCharacterImage() {
        string currentCharacterName = NetworkGameManager.Instance.otherCharacterName;

        for (int i = 0; i < CharacterManager.Instance.totalCharacter.listNormalCharacter.Count; i++) {
            Character character = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>();
            if (character.englishName == currentCharacterName) {
                NetworkGameManager.Instance.OtherImage = character.isImage;
            }
        }

        for (int i = 0; i < CharacterManager.Instance.totalCharacter.listUniqueCharacter.Count; i++) {
            Character character = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>();
            if (character.englishName == currentCharacterName) {
                NetworkGameManager.Instance.OtherImage = character.isImage;
            }
        }
    }
    #endregion

    /// <summary>
    /// Called on all clients so both countdowns restart together.
    /// </summary>
    [PunRPC]
    public void RPCWaitingTimeReset() {
        WaitingTime = MaxWaitingTime;
    }

    /// <summary>
    /// The master sends its own name to the guest, whose panel shows the master in slot 1.
    /// </summary>
    [PunRPC]
    public void RPCPlayerName(string masterClient) {
        NetworkUIController.Instance.player1Name.text = masterClient;
    }

    /// <summary>
    /// The guest sends this to all from PlayerReadyOrStart, so the master's start button and both
    /// countdown messages switch at the same time.
    /// </summary>
    [PunRPC]
    public void RPCPlayerReady() {
        GameReady = true;

        Debug.Log(GameReady);
    }

    /// <summary>
    /// ResetRoom sends this to all whenever a room is entered, rematched, left or loses a player.
    /// </summary>
    [PunRPC]
    public void RPCCancelPlayerReady() {
        GameReady = false;

        Debug.Log(GameReady);
    }

    /// <summary>
    /// Every frame refreshes the lobby counts and, while in a room in the Ready state, redraws the
    /// whole room panel. Nothing here is event-driven, so the panel always reflects the latest
    /// shared NetworkGameManager fields.
    /// </summary>
    void Update() {
        NetworkUIController.Instance.roomsStatisticsAmount.text = PhotonNetwork.countOfRooms.ToString();
        NetworkUIController.Instance.playersStatisticsAmount.text = PhotonNetwork.countOfPlayers.ToString();

        if (InRoom) {
            //듀얼 상태 판단
            if (PhotonNetwork.room.PlayerCount > 1) {
                NetworkGameManager.Instance.isDual = true;
            } else {
                NetworkGameManager.Instance.isDual = false;
            }
            
            if (NetworkGameManager.Instance.state == NetworkGameManager.State.Ready) {
                // When alone in the room, the room is reopened to new joiners, the opponent slot
                // and buttons are hidden, and only the local player is shown in slot 1.
                if (PhotonNetwork.room.PlayerCount <= 1) {
                    NetworkGameManager.Instance.thereIsAPlayer = false;

                    if(NetworkGameManager.Instance.state == NetworkGameManager.State.Ready) {
                        PhotonNetwork.room.IsOpen = true;
                    }
                    NetworkUIController.Instance.withFriendKickButton.SetActive(false);
                    NetworkUIController.Instance.player2SubPanel.SetActive(false);
                    NetworkUIController.Instance.readyOrStartButton.SetActive(false);

                    // 내 정보 보이게
                    NetworkUIController.Instance.player1Name.text = NetworkGameManager.Instance.MyPlayerName();
                    NetworkUIController.Instance.player1Image.GetComponent<UnityEngine.UI.Image>().sprite = NetworkGameManager.Instance.MyImage;
                    NetworkUIController.Instance.player1Name.color = MyColor;
                    NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player1charName, NetworkGameManager.Instance.myCharName);
                    NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player1charNote, NetworkGameManager.Instance.myCharNote);
                    int win = NetworkRecordManager.Instance.NetworkWin;
                    int lose = NetworkRecordManager.Instance.NetworkLose;
                    // Win rate as a percentage. For example, 3 wins and 1 loss give 3 / 4 * 100 =
                    // 75, shown as "75.0%".
                    float rate = ((float)win) / (win + lose) * 100;
                    // With no wins the rate is forced to 0. This also covers 0 wins and 0 losses,
                    // where the division is 0 / 0.
                    if (win <= 0) {
                        rate = 0;
                    }
                    NetworkUIController.Instance.player1record.text =
                       "W " + win.ToString() +
                       " / L " + lose.ToString() +
                       " (" + rate.ToString("N1") + "%)";

                    NetworkUIController.Instance.joinedRoomInfomation.gameObject.SetActive(true);
                    NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.joinedRoomInfomation, NetworkLanguageController.Instance.joinedRoomInfomation.WaitingForPlayer());
                    // Sent to all every frame while alone, so the countdown stays full until an
                    // opponent arrives.
                    photonView.RPC("RPCWaitingTimeReset", PhotonTargets.All);
                } else {
                    // With two players, the master puts itself in slot 1 and the guest in slot 2,
                    // and the guest mirrors this, so both screens show the master in slot 1 and
                    // the guest in slot 2.
                    NetworkGameManager.Instance.thereIsAPlayer = true;
                    
                    // Only the master of a friend room gets the kick button; random rooms never
                    // show it.
                    if(NetworkGameManager.Instance.matching == NetworkGameManager.Matching.WithFriend) {
                        if (PhotonNetwork.isMasterClient) {
                            NetworkUIController.Instance.withFriendKickButton.SetActive(true);
                        } else {
                            NetworkUIController.Instance.withFriendKickButton.SetActive(false);
                        }
                    } else {
                        NetworkUIController.Instance.withFriendKickButton.SetActive(false);
                    }
                    NetworkUIController.Instance.player2SubPanel.SetActive(true);
                    // Adding 0.5 before rounding to whole seconds makes the shown number round up
                    // in most cases. For example, 12.2 seconds becomes 12.7 and shows "13".
                    NetworkUIController.Instance.waitingTime.text = (WaitingTime + 0.5f).ToString("N0");
                    
                    // The room message asks to wait for ready until the guest is ready, then asks
                    // to wait for the start, each with the same rounded countdown.
                    if (!GameReady) {
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.joinedRoomInfomation, 
                            NetworkLanguageController.Instance.joinedRoomInfomation.WaitingReady() +" : "+ (WaitingTime + 0.4f).ToString("N0") + " " + NetworkLanguageController.Instance.joinedRoomInfomation.Second());
                    } else {
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.joinedRoomInfomation, 
                            NetworkLanguageController.Instance.joinedRoomInfomation.WaitingStart() +" : "+ (WaitingTime + 0.4f).ToString("N0") + " " + NetworkLanguageController.Instance.joinedRoomInfomation.Second());
                    }

                    if (PhotonNetwork.isMasterClient) {
                        // Sent every frame, so the guest's slot 1 name keeps tracking the master's
                        // current name.
                        photonView.RPC("RPCPlayerName", PhotonTargets.Others, NetworkGameManager.Instance.MyPlayerName());

                        NetworkUIController.Instance.player1Name.color = MyColor;
                        NetworkUIController.Instance.player1Image.GetComponent<UnityEngine.UI.Image>().sprite = NetworkGameManager.Instance.MyImage;
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player1charName, NetworkGameManager.Instance.myCharName);
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player1charNote, NetworkGameManager.Instance.myCharNote);

                        int win = NetworkRecordManager.Instance.NetworkWin;
                        int lose = NetworkRecordManager.Instance.NetworkLose;
                        float rate = ((float)win) / (win + lose) * 100;
                        if (win <= 0) {
                            rate = 0;
                        }
                        NetworkUIController.Instance.player1record.text =
                           "W " + win.ToString() +
                           " / L " + lose.ToString() +
                           " (" + rate.ToString("N1") + "%)";

                        NetworkUIController.Instance.player2Name.color = NormalColor;
                        NetworkUIController.Instance.player2Name.text = NetworkGameManager.Instance.otherPlayerName;
                        NetworkUIController.Instance.player2Image.GetComponent<UnityEngine.UI.Image>().sprite = NetworkGameManager.Instance.OtherImage;
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player2charName, NetworkGameManager.Instance.otherPlayerCharName);
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player2charNote, NetworkGameManager.Instance.otherPlayerCharNote);
                        int otherWin = NetworkGameManager.Instance.otherPlayerWin;
                        int otherLose = NetworkGameManager.Instance.otherPlayerLose;
                        float otherRate = ((float)otherWin) / (otherWin + otherLose) * 100;
                        if (otherWin <= 0) {
                            otherRate = 0;
                        }
                        NetworkUIController.Instance.player2record.text =
                           "W " + otherWin.ToString() +
                           " / L " + otherLose.ToString() +
                           " (" + otherRate.ToString("N1") + "%)";

                        // The master's start button only appears once the guest is ready, which
                        // matches the guard in PlayerReadyOrStart.
                        if (!GameReady) {
                            NetworkUIController.Instance.readyOrStartButton.SetActive(false);
                        } else {
                            NetworkUIController.Instance.readyOrStartButton.SetActive(true);
                            NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.readyOrStartButtonText, NetworkLanguageController.Instance.joinedRoomInfomation.Start());
                        }

                    } else {
                        // In the guest's view, the master's data from RPCOtherCharacter goes in
                        // slot 1 and the local player goes in slot 2.
                        NetworkUIController.Instance.player2Name.text = NetworkGameManager.Instance.MyPlayerName();

                        NetworkUIController.Instance.player1Name.color = NormalColor;
                        NetworkUIController.Instance.player1Name.text = NetworkGameManager.Instance.otherPlayerName;
                        NetworkUIController.Instance.player1Image.GetComponent<UnityEngine.UI.Image>().sprite = NetworkGameManager.Instance.OtherImage;
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player1charName, NetworkGameManager.Instance.otherPlayerCharName);
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player1charNote, NetworkGameManager.Instance.otherPlayerCharNote);
                        int otherWin = NetworkGameManager.Instance.otherPlayerWin;
                        int otherLose = NetworkGameManager.Instance.otherPlayerLose;
                        float otherRate = ((float)otherWin) / (otherWin + otherLose) * 100;
                        if (otherWin <= 0) {
                            otherRate = 0;
                        }
                        NetworkUIController.Instance.player1record.text =
                           "W " + otherWin.ToString() +
                           " / L " + otherLose.ToString() +
                           " (" + otherRate.ToString("N1") + "%)";

                        NetworkUIController.Instance.player2Name.color = MyColor;
                        NetworkUIController.Instance.player2Image.GetComponent<UnityEngine.UI.Image>().sprite = NetworkGameManager.Instance.MyImage;
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player2charName, NetworkGameManager.Instance.myCharName);
                        NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.player2charNote, NetworkGameManager.Instance.myCharNote);
                        int win = NetworkRecordManager.Instance.NetworkWin;
                        int lose = NetworkRecordManager.Instance.NetworkLose;
                        float rate = ((float)win) / (win + lose) * 100;
                        if (win <= 0) {
                            rate = 0;
                        }
                        NetworkUIController.Instance.player2record.text =
                           "W " + win.ToString() +
                           " / L " + lose.ToString() +
                           " (" + rate.ToString("N1") + "%)";

                        // The guest sees a ready button until it has readied, after which the
                        // button is hidden.
                        if (!GameReady) {
                            NetworkUIController.Instance.readyOrStartButton.SetActive(true);
                            NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.readyOrStartButtonText, NetworkLanguageController.Instance.joinedRoomInfomation.Ready());
                        } else {
                            NetworkUIController.Instance.readyOrStartButton.SetActive(false);
                        }
                    }

                    // The countdown only advances while two players are present, since the
                    // single-player branch resets it every frame.
                    UpdateWaitingTime();
                }
            }
        }
    }

    /// <summary>
    /// Records the Lobby state, then opens either the random matching panel or the friend panel
    /// depending on the chosen matching mode.
    /// </summary>
    public override void OnJoinedLobby() {
        NetworkGameManager.Instance.state = NetworkGameManager.State.Lobby;
        NewGameEvent(NetworkGameManager.Instance.state);

        base.OnJoinedLobby();
        Debug.Log("Joined Lobby");
        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.Random) {
            NetworkUIController.Instance.onLobby.SetActive(true);
        } else {
            NetworkUIController.Instance.onWithFriend.SetActive(true);
        }
        NetworkUIController.Instance.lobbyStatistics.SetActive(true);
        NetworkUIController.Instance.singlePlayButton.SetActive(true);
    }

    /// <summary>
    /// A random join fails when no open, visible room exists. In random mode a new visible room is
    /// created instead, with a null name so the server assigns one, and PublishUserId lets the
    /// other player read this player's UserId.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
        base.OnPhotonRandomJoinFailed(codeAndMsg);

        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.Random) {
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = MaxPlayersPerRoom;
            roomOptions.IsVisible = true;
            roomOptions.PublishUserId = true;
            PhotonNetwork.CreateRoom(null, roomOptions, null);

        } else if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.WithFriend) {
            // In friend mode this callback shows the already-created message instead of creating a
            // room.
            NetworkUIController.Instance.HandleSmallMessage(NetworkUIController.Instance.alreadyCreated);
        }

        Debug.Log("Join Room Failed");
    }

    /// <summary>
    /// Fires when a join by name fails, and shows the same message as a failed friend match.
    /// </summary>
    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
        NetworkUIController.Instance.HandleSmallMessage(NetworkUIController.Instance.alreadyCreated);
    }

    /// <summary>
    /// Switches to the Ready state and the room panel and clears the room code input. It then
    /// resets ready and the countdown for everyone, and resets game and round data, before any
    /// character data is exchanged.
    /// </summary>
    public override void OnJoinedRoom() {
        NetworkGameManager.Instance.state = NetworkGameManager.State.Ready;
        NewGameEvent(NetworkGameManager.Instance.state);

        InRoom = true;
        base.OnJoinedRoom();
        Debug.Log("Joined Room");

        NetworkUIController.Instance.onLobby.SetActive(false);
        NetworkUIController.Instance.singlePlayButton.SetActive(false);
        NetworkUIController.Instance.lobbyStatistics.SetActive(false);
        NetworkUIController.Instance.onWithFriend.SetActive(false);
        NetworkUIController.Instance.withFriendInputField.text = string.Empty;
        NetworkUIController.Instance.onRoom.SetActive(true);
        ResetRoom();
        NetworkGameManager.Instance.GameDefaultSetting();
        NetworkGameManager.Instance.RoundReset();
        
        GetMyCharacterImage();
        // Only the player who joins second sees two players here. It pushes its character, level,
        // name and record to the other player, who answers from OnPhotonPlayerConnected, so each
        // side ends up with the other's data.
        if (PhotonNetwork.room.PlayerCount == 2) {
            string mycharacter = PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY);
            int mycharacterlevel = PlayerPrefs.GetInt(mycharacter);
            string myName = NetworkGameManager.Instance.MyPlayerName();
            
            photonView.RPC("RPCOtherCharacter", PhotonTargets.Others, mycharacter, mycharacterlevel, myName, NetworkRecordManager.Instance.NetworkWin, NetworkRecordManager.Instance.NetworkLose);
        }

        // Random rooms use the first room background and a localized generic title. Friend rooms
        // use the second background and show the room's own name.
        if (NetworkGameManager.Instance.matching == NetworkGameManager.Matching.Random) {
            NetworkUIController.Instance.onRoom.GetComponent<UnityEngine.UI.Image>().sprite = NetworkUIController.Instance.onRoomSprites[0];
            NetworkLanguageController.Instance.TextByLanguage(NetworkUIController.Instance.roomName, NetworkLanguageController.Instance.joinedRoomInfomation.RandomRoomName());
        } else {
            NetworkUIController.Instance.onRoom.GetComponent<UnityEngine.UI.Image>().sprite = NetworkUIController.Instance.onRoomSprites[1];
            NetworkLanguageController.Instance.KoreanText(NetworkUIController.Instance.roomName, PhotonNetwork.room.Name);
        }
    }

    //재대결 방 입장
    public void OnRematchRoom() {
        // Mirrors OnJoinedRoom for a room that is already joined, without calling the base
        // callback. The room panel is switched off and then on again, and listeners are notified
        // both before and after the reset.
        NetworkGameManager.Instance.state = NetworkGameManager.State.Ready;
        NewGameEvent(NetworkGameManager.Instance.state);

        InRoom = true;
        Debug.Log("Rematch Room");

        NetworkUIController.Instance.onLobby.SetActive(false);
        NetworkUIController.Instance.singlePlayButton.SetActive(false);
        NetworkUIController.Instance.lobbyStatistics.SetActive(false);
        NetworkUIController.Instance.onWithFriend.SetActive(false);
        NetworkUIController.Instance.readyOrStartButton.SetActive(false);
        NetworkUIController.Instance.onRoom.SetActive(false);
        NetworkUIController.Instance.withFriendInputField.text = string.Empty;
        NetworkUIController.Instance.onRoom.SetActive(true);
        ResetRoom();
        NetworkGameManager.Instance.GameDefaultSetting();
        NetworkGameManager.Instance.RoundReset();

        GetMyCharacterImage();
        // With both players still present, character data is sent again so the opponent's slot is
        // filled for the new match.
        if (PhotonNetwork.room.PlayerCount == 2) {
            string mycharacter = PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY);
            int mycharacterlevel = PlayerPrefs.GetInt(mycharacter);
            string myName = NetworkGameManager.Instance.MyPlayerName();

            photonView.RPC("RPCOtherCharacter", PhotonTargets.Others, mycharacter, mycharacterlevel, myName, NetworkRecordManager.Instance.NetworkWin, NetworkRecordManager.Instance.NetworkLose);
        }
        NewGameEvent(NetworkGameManager.Instance.state);
    }

    /// <summary>
    /// Stores the sender's character, level, name and record as the opponent's data, then looks up
    /// the display name and note for that character.
    /// </summary>
    [PunRPC]
    public void RPCOtherCharacter(string _name, int _level, string _playName, int _win ,int _lose) {
        NetworkGameManager.Instance.otherCharacterName = _name;
        NetworkGameManager.Instance.otherCharacterLevel = _level;
        NetworkGameManager.Instance.otherPlayerName = _playName;
        NetworkGameManager.Instance.otherPlayerWin = _win;
        NetworkGameManager.Instance.otherPlayerLose = _lose;
        
        // With the saved language "KOR" the Korean name and note are used, otherwise the English
        // ones. In both cases normal characters are scanned before unique ones, so a later match
        // wins, and an unknown name leaves the previous values in place.
        if(PlayerPrefs.GetString(NetworkLanguageController.CURRENT_LANGUAGE_KEY) == "KOR") {
            for (int i = 0; i < CharacterManager.Instance.totalCharacter.listNormalCharacter.Count; i++) {
                if (CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName == _name) {
                    NetworkGameManager.Instance.otherPlayerCharName = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().koreanName;
                    NetworkGameManager.Instance.otherPlayerCharNote = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().koreanNote;
                    
                }
            }

            for (int i = 0; i < CharacterManager.Instance.totalCharacter.listUniqueCharacter.Count; i++) {
                if (CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName == _name) {
                    NetworkGameManager.Instance.otherPlayerCharName = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().koreanName;
                    NetworkGameManager.Instance.otherPlayerCharNote = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().koreanNote;
                }
            }
            
        } else {
            for (int i = 0; i < CharacterManager.Instance.totalCharacter.listNormalCharacter.Count; i++) {
                if (CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName == _name) {
                    NetworkGameManager.Instance.otherPlayerCharName = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishName;
                    NetworkGameManager.Instance.otherPlayerCharNote = CharacterManager.Instance.totalCharacter.listNormalCharacter[i].GetComponent<Character>().englishNote;
                }
            }

            for (int i = 0; i < CharacterManager.Instance.totalCharacter.listUniqueCharacter.Count; i++) {
                if (CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName == _name) {
                    NetworkGameManager.Instance.otherPlayerCharName = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishName;
                    NetworkGameManager.Instance.otherPlayerCharNote = CharacterManager.Instance.totalCharacter.listUniqueCharacter[i].GetComponent<Character>().englishNote;
                }
            }
        }

        // Runs after otherCharacterName is set above, since the image lookup reads it.
        GetOtherCharacterImage();
    }

    public override void OnCreatedRoom() {
        base.OnCreatedRoom();

        Debug.Log("CreatedRoom");
    }

    /// <summary>
    /// Only the player already in the room gets this. The slot 2 name is set to the newcomer's
    /// UserId, which PublishUserId makes visible, until Update overwrites it. This player's own
    /// data is sent back in reply.
    /// </summary>
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
        base.OnPhotonPlayerConnected(newPlayer);
        NetworkUIController.Instance.player2Name.text = newPlayer.UserId;

        string mycharacter = PlayerPrefs.GetString(CharacterManager.CURRENT_CHARACTER_KEY);
        int mycharacterlevel = PlayerPrefs.GetInt(mycharacter);
        string myName = NetworkGameManager.Instance.MyPlayerName();

        photonView.RPC("RPCOtherCharacter", PhotonTargets.Others, mycharacter, mycharacterlevel, myName, NetworkRecordManager.Instance.NetworkWin, NetworkRecordManager.Instance.NetworkLose);

        // Round data is reset and the duel flag is raised as soon as the second player arrives.
        NetworkGameManager.Instance.RoundReset();
        NetworkGameManager.Instance.isDual = true;
    }

    /// <summary>
    /// Resets ready and the countdown and drops the duel flag. If the match had already ended, only
    /// the confirm buttons are shown, since no opponent is left for a rematch.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
        base.OnPhotonPlayerDisconnected(otherPlayer);
        ResetRoom();

        Debug.Log("Player Disconnected");
        NetworkGameManager.Instance.isDual = false;

        if (NetworkGameManager.Instance.state == NetworkGameManager.State.GameOver) {
            NetworkUIController.Instance.winConfirmButton.SetActive(true);
            NetworkUIController.Instance.winRematchButton.SetActive(false);

            NetworkUIController.Instance.loseConfirmButton.SetActive(true);
            NetworkUIController.Instance.loseRematchButton.SetActive(false);
        }
    }

    /// <summary>
    /// If this fails, OnPhotonRandomJoinFailed creates a room, so the call either joins a room or
    /// creates one.
    /// </summary>
    public void RandomMatchingJoinOrCreateRoom() {
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Friend rooms are hidden from random matching and are joined by a shared name; the first
    /// player to use a name creates the room.
    /// </summary>
    public void WithFriendGoMatch(string roomName) {
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = MaxPlayersPerRoom;
        roomOptions.IsVisible = false;
        roomOptions.PublishUserId = true;
        PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, null);
    }

    /// <summary>
    /// Sets the Lobby state, hides the room panel, and resets ready and the countdown for everyone
    /// before leaving, because the RPCs need the room to reach the other client.
    /// </summary>
    public void LeaveRoom() {
        NetworkGameManager.Instance.state = NetworkGameManager.State.Lobby;
        NewGameEvent(NetworkGameManager.Instance.state);

        InRoom = false;
        NetworkUIController.Instance.readyOrStartButton.SetActive(false);
        NetworkUIController.Instance.onRoom.SetActive(false);

        Debug.Log("Leave Room");
        ResetRoom();
        PhotonNetwork.LeaveRoom(true);
    }

    /// <summary>
    /// The master sends this, and RPCWithFriendKick ignores it on the master, so only the guest
    /// leaves.
    /// </summary>
    public void WithFriendKick() {
        photonView.RPC("RPCWithFriendKick", PhotonTargets.Others);
    }

    /// <summary>
    /// The guest uses this button to ready up: it sets ready for all, restarts both countdowns and
    /// broadcasts a map index from 0 up to but not including mapAmount. The master uses it to
    /// start, and only after the guest is ready.
    /// </summary>
    public void PlayerReadyOrStart() {
        if (!PhotonNetwork.isMasterClient) {
            // Repeated presses after readying are ignored.
            if (GameReady) return;

            photonView.RPC("RPCPlayerReady", PhotonTargets.All);
            photonView.RPC("RPCWaitingTimeReset", PhotonTargets.All);
            photonView.RPC("RPCNetworkRandomMap", PhotonTargets.All, UnityEngine.Random.Range(0, NetworkGameManager.Instance.mapAmount));
        } else {
            if (!GameReady) return;

            // Obstacle numbers are set before the start is broadcast, since CRGameStart waits on
            // them.
            NetworkGameManager.Instance.SetObstaclePlaneNumber();
            photonView.RPC("RPCGameStart", PhotonTargets.All, 1);
            NetworkGameManager.Instance.RoundScoreReset();

            // Adds one loss to each client's record as soon as the match begins.
            photonView.RPC("RPCDefeatInAdvance", PhotonTargets.All);
        }
    }

    //1번 게임 시작 하자마자 패배
    [PunRPC]
    public void RPCDefeatInAdvance() {
        NetworkRecordManager.Instance.AddNetworkLose(1);
    }

    //게임 시작하며 Round값을 매개변수로 받음
    public void ReRoundStart(int _round) {
        // Sets the round on this client, prepares obstacles, and broadcasts the start to all
        // clients with that round.
        NetworkGameManager.Instance.currentRound = _round;

        // 두 번째 라운드 장애물 나왔는데 3 라운드로 넘어갈 때
        NetworkGameManager.Instance.SetObstaclePlaneNumber();
        photonView.RPC("RPCGameStart", PhotonTargets.All, _round);
    }

    //RPC통신하며 Round값을 매개변수로 받음
    [PunRPC]
    public void RPCGameStart(int _round) {
        //보상광고 돌아오기 때문에 false
        NetworkUIController.Instance.ingAd = false;

        // Each client stores the round and starts the game once loading is done.
        NetworkGameManager.Instance.currentRound = _round;
        StartCoroutine(CRGameStart(_round));
    }

    /// <summary>
    /// Hides the room panel behind a loading screen and checks once per frame, first for obstacle
    /// numbers and then for obstacle types, before starting the round. If either flag never becomes
    /// true, the loading screen stays up.
    /// </summary>
    IEnumerator CRGameStart(int _round) {
        NetworkUIController.Instance.onRoom.SetActive(false);
        NetworkUIController.Instance.loading.SetActive(true);
        while (!NetworkGameManager.Instance.createdObstacleNumber) {
            yield return null;
        }
        while (!NetworkGameManager.Instance.createdObstacleTypes) {
            yield return null;
        }
        NetworkUIController.Instance.loading.SetActive(false);

        NetworkGameManager.Instance.GameStart(_round);
    }

    [PunRPC]
    public void RPCNetworkRandomMap(int num) {
        // The index comes from PlayerReadyOrStart. Values 0, 1 and 2 choose a map; any other value
        // leaves gameMap unchanged.
        switch (num) {
            case 0:
                NetworkGameManager.Instance.gameMap = NetworkGameManager.GameMap.Normal;
                break;
            case 1:
                NetworkGameManager.Instance.gameMap = NetworkGameManager.GameMap.Zigzag;
                break;
            case 2:
                NetworkGameManager.Instance.gameMap = NetworkGameManager.GameMap.FourColor;
                break;
       
        }
    }

    [PunRPC]
    public void RPCWithFriendKick() {
        // Only the guest leaves; the master ignores the kick.
        if (!PhotonNetwork.isMasterClient) {
            LeaveRoom();
        }
    }

    /// <summary>
    /// Both RPCs go to all clients, so calling this clears the ready flag and restarts the
    /// countdown on both sides.
    /// </summary>
    private void ResetRoom() {
        photonView.RPC("RPCCancelPlayerReady", PhotonTargets.All);
        photonView.RPC("RPCWaitingTimeReset", PhotonTargets.All);
    }

    /// <summary>
    /// Counts the room timer down by frame time. Once it reaches zero, a master whose guest is
    /// ready but who never started leaves, and a guest who never readied leaves.
    /// </summary>
    private void UpdateWaitingTime() {
        if (NetworkGameManager.Instance.state == NetworkGameManager.State.Play) {
            return;
        }

        if (WaitingTime > 0) {
            WaitingTime -= Time.deltaTime;
        } else {
            if (PhotonNetwork.isMasterClient) {
                if (GameReady) {
                    LeaveRoom();
                }

            } else {
                if (!GameReady) {
                    LeaveRoom();
                }
            }
        }
    }
}
