/*
 * Localizes the multiplayer UI between Korean and English, with the choice fixed once in Awake
 * from a saved preference. Awake registers this component as the shared Instance and picks the
 * language. Start then writes a string and a matching font into every Text slot of uiStuff through
 * TextByLanguage. Each serializable nested group pairs a Korean and an English string set in the
 * Inspector, and its getters choose between them by reading Instance.networkLanguages, so a getter
 * called before any Awake here meets a null Instance. Other code can relabel Text and TextMesh
 * objects later through TextByLanguage and TextmeshByLanguage.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkLanguageController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake without checking for an existing value, so when several of these components run
    /// Awake, the last one wins and every nested getter reads its language.
    /// </summary>
    public static NetworkLanguageController Instance;

    /// <summary>
    /// PlayerPrefs key holding the saved language code; only the exact value "KOR" selects Korean,
    /// and a missing key or any other stored value falls to English.
    /// </summary>
    public static readonly string CURRENT_LANGUAGE_KEY = "SOLROTO_CURRENT_LANGUAGE";
    /// <summary>
    /// Overwritten in Awake; Start and the two ByLanguage methods branch on it at call time, so
    /// changing it afterwards affects only later calls, not labels already written.
    /// </summary>
    public NetworkLanguages networkLanguages;

    [Header("FONT")]
    public Fonts fonts;
    /// <summary>
    /// Inspector slots for the Text components that Start labels once; every slot used in Start
    /// must be assigned, since the write goes straight to its font and text and a null slot throws.
    /// </summary>
    [System.Serializable]
    public class UIStuff
    {
        [Header("강제 퇴장 버튼")]
        public Text kick;

        [Header("랜덤 매치 버튼")]
        public Text initialRandom;

        [Header("친구와 함께 버튼")]
        public Text initialWithFriend;

        [Header("랜덤 매치 스타트 버튼")]
        public Text randomMatchStartButton;

        [Header("친구와 함께 스타트 버튼")]
        public Text withFriendStartButton;

        [Header("약속된 방 이름을 입력해주세요")]
        public Text enterRoomName;

        [Header("방 개수")]
        public Text rooms;

        [Header("플레이어 수")]
        public Text players;

        [Header("멀티플레이 이름")]
        public Text multiplayName;

        [Header("멀티플레이 이름을 입력하세요")]
        public Text inputMultiplayName;

        [Header("왼쪽")]
        public Text leftButton;

        [Header("오른쪽")]
        public Text rightButton;

        [Header("4버튼 왼쪽")]
        public Text leftButton4;

        [Header("4버튼 오른쪽")]
        public Text rightButton4;

        [Header("약속된 방 이름을 입력해주세요")]
        public Text pleaseEnterRoomName;

        [Header("싱글플레이로 가기")]
        public Text goSingleplay;

        [Header("이름 변경")]
        public Text editNameText;

        [Header("네트워크 상점")]
        public Text networkShopText;

        [Header("네트워크 캐릭터 리스트")]
        public Text networkCharListText;

        [Header("네트워크 옵션")]
        public Text networkOptionText;

        /// <summary>
        /// Winner and loser panels each carry their own copy of the three game-over buttons; Start
        /// fills each pair from the same AfterGameOverButton string.
        /// </summary>
        [Header("게임 종료 후 버튼")]
        [Header("리매치 버튼")]
        public Text winnerRematch;
        public Text loserRematch;

        [Header("확인 버튼")]
        public Text winnerConfirm;
        public Text loserConfirm;

        [Header("로비로 가기")]
        public Text winnerGoLobby;
        public Text loserGoLobby;
    }
    [Header("UI Stuff")]
    public UIStuff uiStuff;



    [System.Serializable]
    public class Language
    {
        public string Korean;
        public string English;
    }

    [System.Serializable]
    public class TextArea
    {
        [TextArea] public string Korean;
        [TextArea] public string English;
    }

    [System.Serializable]
    public class Fonts
    {
        public Font Korean;
        public Material KoreanMaterial;

        public Font English;
        public Material EnglishMaterial;
    }

    [System.Serializable]
    public class DefaultInterface
    {
        public Language left;
        public Language right;

        public string Left()
        {
            // Nested classes hold no reference to the enclosing component, so each getter goes
            // through the static Instance; any value other than Korean returns the English string.
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return left.Korean;
            }
            else
            {
                return left.English;
            }
        }

        public string Right()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return right.Korean;
            }
            else
            {
                return right.English;
            }
        }
    }

    [Header("기본 인터페이스")]
    public DefaultInterface defaultInterface;

    [System.Serializable]
    public class MapName
    {
        public Language normalMap;
        public Language zigzagMap;
        public Language fourColorMap;

        public string NormalMap()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return normalMap.Korean;
            }
            else
            {
                return normalMap.English;
            }
        }

        public string ZigzagMap()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return zigzagMap.Korean;
            }
            else
            {
                return zigzagMap.English;
            }
        }

        public string FourColorMap()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return fourColorMap.Korean;
            }
            else
            {
                return fourColorMap.English;
            }
        }
    }
    [Header("맵 이름")]
    public MapName mapName;

    [System.Serializable]
    public class RewardItemName
    {
        public Language coin;
        public Language dice;
        public Language goldDice;
        public Language point;
        public Language rainbowDiamond;

        public string Coin()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return coin.Korean;
            }
            else
            {
                return coin.English;
            }
        }

        public string Dice()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return dice.Korean;
            }
            else
            {
                return dice.English;
            }
        }

        public string GoldDice()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return goldDice.Korean;
            }
            else
            {
                return goldDice.English;
            }
        }

        public string Point()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return point.Korean;
            }
            else
            {
                return point.English;
            }
        }

        public string RainbowDiamond()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return rainbowDiamond.Korean;
            }
            else
            {
                return rainbowDiamond.English;
            }
        }
    }
    [Header("보상 아이템 이름")]
    public RewardItemName rewardItemName;

    [System.Serializable]
    public class RewardWindow
    {
        [Header("광고 시청 후 감사 메세지")]
        public TextArea thanksfor;
        [Header("광고 제거 감사 메세지")]
        public TextArea thanksforAdsPass;

        [Header("보상 아이템")]
        public Language rewardItem;

        public string ThanksFor()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return thanksfor.Korean;
            }
            else
            {
                return thanksfor.English;
            }
        }

        public string ThanksForAdsPass()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return thanksforAdsPass.Korean;
            }
            else
            {
                return thanksforAdsPass.English;
            }
        }

        public string RewardItem()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return rewardItem.Korean;
            }
            else
            {
                return rewardItem.English;
            }
        }
    }
    [Header("보상 아이템 윈도우")]
    public RewardWindow rewardWindow;

    [System.Serializable]
    public class NetworkInitial
    {
        public Language randomMatch;
        public Language withFriend;
        public TextArea randomMatchStart;
        public TextArea withFriendStart;
        public TextArea enterRoomName;
        public TextArea enterRoomNameWindow;
        public Language rooms;
        public Language players;

        public string RandomMatch()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return randomMatch.Korean;
            }
            else
            {
                return randomMatch.English;
            }
        }

        public string WithFriend()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return withFriend.Korean;
            }
            else
            {
                return withFriend.English;
            }
        }

        public string RandomMatchStart()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return randomMatchStart.Korean;
            }
            else
            {
                return randomMatchStart.English;
            }
        }

        public string WithFriendStart()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return withFriendStart.Korean;
            }
            else
            {
                return withFriendStart.English;
            }
        }

        public string EnterRoomName()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return enterRoomName.Korean;
            }
            else
            {
                return enterRoomName.English;
            }
        }

        public string EnterRoomNameWindow()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return enterRoomNameWindow.Korean;
            }
            else
            {
                return enterRoomNameWindow.English;
            }
        }

        public string Rooms()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return rooms.Korean;
            }
            else
            {
                return rooms.English;
            }
        }

        public string Players()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return players.Korean;
            }
            else
            {
                return players.English;
            }
        }
    }
    [Header("멀티플레이 초기화면")]
    public NetworkInitial networkInitial;

    [System.Serializable]
    public class JoinedRoomInfomation
    {
        public Language waitingForPlayer;
        public Language waitingReady;
        public Language waitingStart;
        public Language second;

        public Language ready;
        public Language start;

        public Language kick;

        public Language randomRoomName;

        public string WaitingForPlayer()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return waitingForPlayer.Korean;
            }
            else
            {
                return waitingForPlayer.English;
            }
        }

        public string WaitingReady()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return waitingReady.Korean;
            }
            else
            {
                return waitingReady.English;
            }
        }

        public string WaitingStart()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return waitingStart.Korean;
            }
            else
            {
                return waitingStart.English;
            }
        }

        public string Second()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return second.Korean;
            }
            else
            {
                return second.English;
            }
        }

        public string Ready()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return ready.Korean;
            }
            else
            {
                return ready.English;
            }
        }

        /// <summary>
        /// An ordinary getter on a plain serializable class: Unity calls Start only on components,
        /// so this runs only when code calls it.
        /// </summary>
        public string Start()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return start.Korean;
            }
            else
            {
                return start.English;
            }
        }

        public string Kick()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return kick.Korean;
            }
            else
            {
                return kick.English;
            }
        }

        public string RandomRoomName()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return randomRoomName.Korean;
            }
            else
            {
                return randomRoomName.English;
            }
        }
    }
    [Header("룸 입장시 룸 정보")]
    public JoinedRoomInfomation joinedRoomInfomation;

    [System.Serializable]
    public class AfterGameOverButton
    {
        public Language confirmButton;
        public Language goLobbyButton;
        public Language rematchButton;

        public string ConfirmButton()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return confirmButton.Korean;
            }
            else
            {
                return confirmButton.English;
            }
        }

        public string GoLobbyButton()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return goLobbyButton.Korean;
            }
            else
            {
                return goLobbyButton.English;
            }
        }

        public string RematchButton()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return rematchButton.Korean;
            }
            else
            {
                return rematchButton.English;
            }
        }
    }
    [Header("게임이 끝난 후 버튼")]
    public AfterGameOverButton afterGameOverButton;

    [System.Serializable]
    public class MultiplayNameWindow
    {
        public Language multiplayName;
        public TextArea inputMultiplayName;

        public string MultiplayName()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return multiplayName.Korean;
            }
            else
            {
                return multiplayName.English;
            }
        }

        public string InputMultiplayName()
        {
            if (Instance.networkLanguages == NetworkLanguages.Korean)
            {
                return inputMultiplayName.Korean;
            }
            else
            {
                return inputMultiplayName.English;
            }
        }
    }
    [Header("멀티플레이 이름")]
    public MultiplayNameWindow multiplayNameWindow;

    [Header("싱글플레이로 가기")]
    public Language goSingleplay;
    /// <summary>
    /// Top-level getters also read Instance rather than this component's own field, so on a second
    /// controller they follow whichever one last ran Awake.
    /// </summary>
    public string GoSingleplay()
    {
        if (Instance.networkLanguages == NetworkLanguages.Korean)
        {
            return goSingleplay.Korean;
        }
        else
        {
            return goSingleplay.English;
        }
    }

    [Header("네트워크 상점")]
    public Language networkShop;
    public string NetworkShop()
    {
        if (Instance.networkLanguages == NetworkLanguages.Korean)
        {
            return networkShop.Korean;
        }
        else
        {
            return networkShop.English;
        }
    }

    [Header("네트워크 캐릭터 리스트")]
    public Language networkCharList;
    public string NetworkCharList()
    {
        if (Instance.networkLanguages == NetworkLanguages.Korean)
        {
            return networkCharList.Korean;
        }
        else
        {
            return networkCharList.English;
        }
    }

    [Header("네트워크 옵션")]
    public Language networkOption;
    public string NetworkOption()
    {
        if (Instance.networkLanguages == NetworkLanguages.Korean)
        {
            return networkOption.Korean;
        }
        else
        {
            return networkOption.English;
        }
    }
    
    [Header("이름 변경")]
    public Language editName;
    public string EditName()
    {
        if (Instance.networkLanguages == NetworkLanguages.Korean)
        {
            return editName.Korean;
        }
        else
        {
            return editName.English;
        }
    }

    /// <summary>
    /// Runs before this component's Start, which is what lets Start reach the nested getters
    /// through Instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        // GetString returns its default when the key was never saved, so a fresh install gets
        // English; Korean needs the stored value to be exactly "KOR".
        if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR")
        {
            networkLanguages = NetworkLanguages.Korean;
        }
        else
        {
            networkLanguages = NetworkLanguages.English;
        }
    }

    /// <summary>
    /// Labels each uiStuff slot once, at scene start, in the language Awake chose. For example,
    /// with "KOR" saved, the first call gives uiStuff.kick the font fonts.Korean and the text
    /// joinedRoomInfomation.kick.Korean; otherwise it gets fonts.English and kick.English. A null
    /// slot throws and stops every call below it.
    /// </summary>
    private void Start()
    {
        TextByLanguage(uiStuff.kick, joinedRoomInfomation.Kick());
        TextByLanguage(uiStuff.initialRandom, networkInitial.RandomMatch());
        TextByLanguage(uiStuff.initialWithFriend, networkInitial.WithFriend());
        TextByLanguage(uiStuff.randomMatchStartButton, networkInitial.RandomMatchStart());
        TextByLanguage(uiStuff.withFriendStartButton, networkInitial.WithFriendStart());
        TextByLanguage(uiStuff.enterRoomName, networkInitial.EnterRoomName());
        TextByLanguage(uiStuff.rooms, networkInitial.Rooms());
        TextByLanguage(uiStuff.players, networkInitial.Players());
        TextByLanguage(uiStuff.multiplayName, multiplayNameWindow.MultiplayName());
        TextByLanguage(uiStuff.inputMultiplayName, multiplayNameWindow.InputMultiplayName());
        TextByLanguage(uiStuff.leftButton, defaultInterface.Left());
        TextByLanguage(uiStuff.rightButton, defaultInterface.Right());
        // The four-button layout reuses the same Left and Right strings as the two-button one.
        TextByLanguage(uiStuff.leftButton4, defaultInterface.Left());
        TextByLanguage(uiStuff.rightButton4, defaultInterface.Right());
        TextByLanguage(uiStuff.pleaseEnterRoomName, networkInitial.EnterRoomNameWindow());
        TextByLanguage(uiStuff.goSingleplay, GoSingleplay());
        TextByLanguage(uiStuff.editNameText, EditName());
        TextByLanguage(uiStuff.networkShopText, NetworkShop());
        TextByLanguage(uiStuff.networkCharListText, NetworkCharList());
        TextByLanguage(uiStuff.networkOptionText, NetworkOption());

        TextByLanguage(uiStuff.winnerRematch, afterGameOverButton.RematchButton());
        TextByLanguage(uiStuff.loserRematch, afterGameOverButton.RematchButton());
        TextByLanguage(uiStuff.winnerConfirm, afterGameOverButton.ConfirmButton());
        TextByLanguage(uiStuff.loserConfirm, afterGameOverButton.ConfirmButton());
        TextByLanguage(uiStuff.winnerGoLobby, afterGameOverButton.GoLobbyButton());
        TextByLanguage(uiStuff.loserGoLobby, afterGameOverButton.GoLobbyButton());
    }

    //############# Change All Text UI font and text…####################
    public void KoreanText(Text ui, string lang)
    {
        // Writes the caller's string as given with no lookup; only the font depends on the
        // language.
        ui.font = fonts.Korean;
        ui.text = lang;
    }

    public void KoreanTextmesh(TextMesh ui, string lang)
    {
        // TextMesh draws through the MeshRenderer on the same GameObject, so its material is
        // swapped together with the font; if that renderer is missing, GetComponent returns null
        // and this line throws.
        ui.gameObject.GetComponent<MeshRenderer>().material = fonts.KoreanMaterial;
        ui.font = fonts.Korean;
        ui.text = lang;
    }

    public void EnglishText(Text ui, string lang)
    {
        ui.font = fonts.English;
        ui.text = lang;
    }

    public void EnglishTextmesh(TextMesh ui, string lang)
    {
        ui.gameObject.GetComponent<MeshRenderer>().material = fonts.EnglishMaterial;
        ui.font = fonts.English;
        ui.text = lang;
    }

    /// <summary>
    /// Entry point for Text labels: routes to KoreanText or EnglishText by networkLanguages. The
    /// switch covers only those two values; any other value leaves ui untouched.
    /// </summary>
    public void TextByLanguage(Text ui, string lang)
    {
        switch (networkLanguages)
        {
            case NetworkLanguages.Korean:
                KoreanText(ui, lang);
                break;

            case NetworkLanguages.English:
                EnglishText(ui, lang);
                break;
        }
    }

    /// <summary>
    /// TextMesh counterpart of TextByLanguage, which also changes the renderer material; it has the
    /// same two cases.
    /// </summary>
    public void TextmeshByLanguage(TextMesh ui, string lang)
    {
        switch (networkLanguages)
        {
            case NetworkLanguages.Korean:
                KoreanTextmesh(ui, lang);
                break;

            case NetworkLanguages.English:
                EnglishTextmesh(ui, lang);
                break;
        }
    }
    //####################################################################
}
