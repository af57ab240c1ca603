/*
 * Switches the game's on-screen text between Korean and English. Every translated string is held
 * as an inspector-set Korean/English pair and is written, together with a matching font, into UI
 * Text and TextMesh components. The chosen language is saved in PlayerPrefs under
 * CURRENT_LANGUAGE_KEY as "KOR" or "ENG" and mirrored in the langs field. Some getters read the
 * saved key while others switch on langs, so the two must agree for text and font to match. Start
 * saves a default and calls ApplyLanguagePack, which runs one language pack and then
 * ApplyTextByLanguage; the CreateCharacter event refreshes the special-skill label while the
 * component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuasaBex
{
    /// <summary>
    /// Acts as a scene singleton through Instance. All text it sets comes from serialized fields
    /// filled in the inspector, so an empty field writes an empty label rather than failing.
    /// </summary>
    public class LanguageController : MonoBehaviour
    {
        /// <summary>
        /// Holds "KOR" or "ENG". Most getters read it without a default, so a missing key reads as
        /// the empty string, which every such getter treats as English.
        /// </summary>
        public static readonly string CURRENT_LANGUAGE_KEY = "SOLROTO_CURRENT_LANGUAGE";

        /// <summary>
        /// Assigned in Awake, so scripts reading it earlier see null; if several controllers exist,
        /// the one whose Awake runs last is kept.
        /// </summary>
        public static LanguageController Instance;

        private Map map;
        /// <summary>
        /// Read by the allType getters, StartMapNameChange, TextByLanguage and TextmeshByLanguage.
        /// Being serialized, its inspector value is what those methods see until ApplyLanguagePack
        /// or Start overwrites it.
        /// </summary>
        public Languages langs;

        /// <summary>
        /// Purchase labels that both packs write to the cashRainbow1, cashRainbow6, cashRainbow12
        /// and cashAdsPass texts.
        /// </summary>
        [Header("캐쉬")]
        public Cash cash;
        /// <summary>
        /// Chest and present reward strings; ApplyTextByLanguage fetches them through getters that
        /// read the saved key.
        /// </summary>
        [Header("게임 종료 후 보상")]
        public GameOverText gameOverText;
        /// <summary>
        /// Looked up per map by allTypeStartMapName.
        /// </summary>
        [Header("맵 이름")]
        public MapName mapName;
        [Header("상점 아이템")]
        public Prefab prefab;
        /// <summary>
        /// Each write in this class swaps the target's font along with its text, so the label's
        /// font always follows the language of the string just written.
        /// </summary>
        [Header("FONT")]
        public Fonts fonts;

        /// <summary>
        /// TextMesh targets; unlike the Text targets they also get their renderer material swapped.
        /// </summary>
        [Header("Category Stuff")]
        public CategoryStuff catestuff;

        /// <summary>
        /// Every Text the packs and ApplyTextByLanguage write to. A null entry throws at its write
        /// and stops the rest of that pack or method.
        /// </summary>
        [Header("UI Stuff")]
        public UIStuff uiStuff;


        [Header("캐릭터 리스트 카테고리")]
        public Categorys categorys;
        /// <summary>
        /// Kept as separate kor/eng strings rather than a Language pair. The Korean pack reads only
        /// the kor fields and the English pack only the eng fields.
        /// </summary>
        [System.Serializable]
        public class Categorys
        {
            [Header("노멀")]
            public string korNormal;
            public string engNormal;

            [Header("지그재그")]
            public string korZigzag;
            public string engZigzag;

            [Header("4색")]
            public string korfourColor;
            public string engfourColor;
        }

        [Header("상점 리스트 카테고리")]
        public ShopCategorys shopCategorys;
        /// <summary>
        /// Same kor/eng split as Categorys, for the three shop tabs in CategoryStuff.
        /// </summary>
        [System.Serializable]
        public class ShopCategorys
        {
            [Header("코인")]
            public string korCoinShop;
            public string engCoinShop;

            [Header("포인트")]
            public string korPointShop;
            public string engPointShop;

            [Header("무지개보석")]
            public string korRainbowDiamondShop;
            public string engRainbowDiamondShop;
        }

        /// <summary>
        /// Returned only through allTypeRandomCharMap and allTypeChooseCharMap, by langs.
        /// </summary>
        [Header("캐릭터를 선택할 수 없습니다")]
        public Language randomCharMap;
        [Header("캐릭터를 선택할 수 있습니다")]
        public Language chooseCharMap;
        [Header("유니크가 나올 확률")]
        public Language uniqueChanceOf;

        /// <summary>
        /// Each pair is written to the start-menu Text of the same name by both packs.
        /// </summary>
        [Header("스타트 메뉴")]
        public StartMenu startMenu;

        [Header("스타트 메세지")]
        public TextArea singlePlayStartMessage;

        /// <summary>
        /// Chooses by langs, not the saved key. A langs value other than Korean or English drops
        /// past the switch to the English string.
        /// </summary>
        public string allTypeRandomCharMap()
        {
            switch (langs)
            {
                case Languages.Korean:
                    return randomCharMap.Korean;
                case Languages.English:
                    return randomCharMap.English;
            }
            return randomCharMap.English;
        }

        /// <summary>
        /// Same choice by langs as allTypeRandomCharMap, over chooseCharMap.
        /// </summary>
        public string allTypeChooseCharMap()
        {
            switch (langs)
            {
                case Languages.Korean:
                    return chooseCharMap.Korean;
                case Languages.English:
                    return chooseCharMap.English;
            }
            return chooseCharMap.English;
        }

        /// <summary>
        /// Same choice by langs as allTypeRandomCharMap, over uniqueChanceOf.
        /// </summary>
        public string UniqueChanceOf()
        {
            switch (langs)
            {
                case Languages.Korean:
                    return uniqueChanceOf.Korean;
                case Languages.English:
                    return uniqueChanceOf.English;
            }
            return uniqueChanceOf.English;
        }

        /// <summary>
        /// Returns the name of the map currently held in GameManager.Instance.map, in the language
        /// held by langs. For example, langs English with map Zigzag returns
        /// mapName.zigzag.English. A map outside Normal, Zigzag and FourColor, or a langs value
        /// outside the two languages, returns the fixed error text instead of throwing.
        /// </summary>
        public string allTypeStartMapName()
        {
            switch (langs)
            {
                case Languages.Korean:
                    {
                        switch (GameManager.Instance.map)
                        {
                            case Map.Normal:
                                return mapName.normal.Korean;

                            case Map.Zigzag:
                                return mapName.zigzag.Korean;

                            case Map.FourColor:
                                return mapName.fourColor.Korean;
                            default:
                                return "Start Menu Map Name Text Error";
                        }
                    }

                case Languages.English:
                    {
                        switch (GameManager.Instance.map)
                        {
                            case Map.Normal:
                                return mapName.normal.English;

                            case Map.Zigzag:
                                return mapName.zigzag.English;

                            case Map.FourColor:
                                return mapName.fourColor.English;

                            default:
                                return "Start Menu Map Name Text Error";
                        }
                    }
            }
            return "Start Menu Map Name Text Error";
        }

        [Header("플레이 중 상태(장애물 적용) 알림")]
        public PlayNotice playNotice;

        [Header("플레이 버튼")]

        [Header("왼쪽")]
        public Language leftBtn;

        [Header("오른쪽")]
        public Language rightBtn;

        /// <summary>
        /// CharacterTypeLanguage picks universal for specialType 1 and chargeTime for specialType
        /// 2.
        /// </summary>
        [Header("스페셜 버튼 설명")]
        public Special specialguide;

        [Header("캐릭터 리스트 선택버튼 알림")]
        public Language charlistnotice;

        [Header("맵 최소 점수")]
        public Language previousMinimum;

        [Header("옵션")]

        [Header("배경음")]
        public Language BGM;

        [Header("효과음")]
        public Language sound;

        [Header("데이터 이전")]
        public Language migration;

        [Header("리뷰 작성")]
        public Language review;

        [Header("공유")]
        public Language share;

        [Header("순위")]
        public Language rank;

        [Header("언어")]
        public Language optionlanguage;

        /// <summary>
        /// In this class only the Korean and English names of normalCard and goldCard are read, for
        /// the level-up page dice labels.
        /// </summary>
        [Header("상점")]
        public Shop shop;

        [Header("캐릭터 정보창")]
        public CharacterInfomationWindow charInfoWindow;
        /// <summary>
        /// Strings for the character information window. Each one is written by the packs to the ci
        /// Text of matching meaning in UIStuff.CharInfoWindow, and networkFail goes to
        /// networkFailTiem.
        /// </summary>
        [System.Serializable]
        public class CharacterInfomationWindow
        {
            [Header("싱글플레이")]
            public Language singleplayT;

            [Header("멀티플레이")]
            public Language multiplayT;

            [Header("스톱 (멀티 공격)")]
            public Language stop;

            [Header("체인지 (멀티 공격)")]
            public Language change;

            [Header("히든 (멀티 공격)")]
            public Language hidden;

            [Header("뒤로가기 (멀티 공격)")]
            public Language goBack;

            [Header("코인")]
            public Language coin;

            [Header("장애물")]
            public Language obstacle;

            [Header("시간")]
            public Language time;

            [Header("콤보")]
            public Language combo;

            [Header("행운")]
            public Language lucky;

            [Header("스타일 내용")]
            [Header("코인: 코인이 나올 확률")]
            public Language coin1;
            [Header("코인: 코인 증가 수")]
            public Language coin2;

            [Header("장애물: 게임 시작할 때 장애물이 나올 확률")]
            public Language obstacle1;
            [Header("장애물: 장애물이 생성 확률 증가량")]
            public Language obstacle2;
            [Header("장애물: 최대 장애물이 나올 확률")]
            public Language obstacle3;

            [Header("시간: 게임 시간 추가시 시간 추가량")]
            public Language time1;
            [Header("시간: 게임 시간")]
            public Language time2;

            [Header("콤보: 콤보가 유지되는 시간")]
            public Language combo1;
            [Header("콤보: 콤보 성공시 추가되는 게임 시간")]
            public Language combo2;

            [Header("행운: 선물이 나올 확률")]
            public Language lucky1;

            [Header("멀티플레이 점프 실패시 정지 시간 감소량")]
            public Language networkFail;
        }

        [Header("보물 상자에서 나온 아이템 이름")]
        public ShowItem showItem;
        [System.Serializable]
        public class ShowItem
        {
            [Header("골드")]
            public Language gold;

            [Header("주사위")]
            public Language dice;

            [Header("골드 주사위")]
            public Language goldDice;

            [Header("포인트")]
            public Language point;

            [Header("무지개 다이아몬드")]
            public Language rainbowDiamond;
        }

        [Header("인증")]
        public AuthenticationSuccess authenticationSuccess;
        /// <summary>
        /// Its getters read the saved key on every call instead of langs, so they follow
        /// PlayerPrefs even when langs holds another language.
        /// </summary>
        [System.Serializable]
        public class AuthenticationSuccess
        {
            [Header("SNS인증으로 데이터 저장")]
            public TextArea saveAuthenticationNotice;

            [Header("SNS인증으로 데이터 불러오기")]
            public TextArea loadAuthenticationNotice;

            [Header("SNS인증으로 데이터 저장 완료")]
            public TextArea saveAuthentication;

            [Header("SNS인증으로 데이터 불러오기 완료")]
            public TextArea loadAuthentication;

            /// <summary>
            /// Returns Korean only when the saved value is exactly "KOR". "ENG", a missing key read
            /// as the empty string, or any other value gives English.
            /// </summary>
            public string SaveAuthenticationNotice()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return saveAuthenticationNotice.Korean;
                return saveAuthenticationNotice.English;
            }

            /// <summary>
            /// Same exact-"KOR"-else-English rule as SaveAuthenticationNotice.
            /// </summary>
            public string LoadAuthenticationNotice()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return loadAuthenticationNotice.Korean;
                return loadAuthenticationNotice.English;
            }

            /// <summary>
            /// Same exact-"KOR"-else-English rule as SaveAuthenticationNotice.
            /// </summary>
            public string SaveAuthentication()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return saveAuthentication.Korean;
                return saveAuthentication.English;
            }

            /// <summary>
            /// Same exact-"KOR"-else-English rule as SaveAuthenticationNotice.
            /// </summary>
            public string LoadAuthentication()
            {
                if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return loadAuthentication.Korean;
                return loadAuthentication.English;
            }
        }

        [Header("멀티플레이 가기")]
        public Language goMultiplay;
        /// <summary>
        /// Like the getters below it, follows the saved key. ApplyTextByLanguage feeds its result
        /// to uiStuff.goMultiplay.
        /// </summary>
        public string GoMultiplay()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return goMultiplay.Korean;
            return goMultiplay.English;
        }

        [Header("매일 2배 이벤트")]
        public TextArea dailyX2;
        /// <summary>
        /// Feeds dailyTitleText in ApplyTextByLanguage; exact "KOR" gives Korean, anything else
        /// English.
        /// </summary>
        public string DailyX2()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return dailyX2.Korean;
            return dailyX2.English;
        }

        [Header("매일 2배 이벤트 지급 완료")]
        public Language completeDailyX2;
        /// <summary>
        /// Feeds completeDailyAmount; same saved-key rule.
        /// </summary>
        public string CompleteDailyX2()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return completeDailyX2.Korean;
            return completeDailyX2.English;
        }

        [Header("레벨업 진행 여부")]
        public Language reallyLevelUp;
        /// <summary>
        /// Feeds levelupAskTitleText; same saved-key rule.
        /// </summary>
        public string ReallyLevelUp()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return reallyLevelUp.Korean;
            return reallyLevelUp.English;
        }

        /// <summary>
        /// The longer warning shown under ReallyLevelUp; ApplyTextByLanguage writes it to
        /// levelupAskNoticeText.
        /// </summary>
        public TextArea reallyLevelUpWarning;
        public string ReallyLevelUpWarning()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return reallyLevelUpWarning.Korean;
            return reallyLevelUpWarning.English;
        }


        [Header("데이터 백업 경고문")]
        public TextArea pleaseBackup;
        /// <summary>
        /// Feeds pleaseBackupText; same saved-key rule.
        /// </summary>
        public string PleaseBackup()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return pleaseBackup.Korean;
            return pleaseBackup.English;
        }

        [Header("로딩중")]
        public Language loading;
        /// <summary>
        /// Feeds loadingText; same saved-key rule.
        /// </summary>
        public string Loading()
        {
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") return loading.Korean;
            return loading.English;
        }

        #region default_functiones

        /// <summary>
        /// Awake runs before any Start of objects loaded with the scene, so their Start methods can
        /// already reach Instance.
        /// </summary>
        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// For example, a saved "ENG" runs the English pack and ends with langs English. A saved
        /// "FR" runs no pack, and ApplyTextByLanguage uses the inspector's langs for fonts while
        /// its getters return English text; langs then becomes English.
        /// </summary>
        private void Start()
        {
            // A missing saved value is saved as "KOR" here, so a first launch applies the Korean
            // pack and every later reader of the key agrees with it.
            if (!PlayerPrefs.HasKey(CURRENT_LANGUAGE_KEY)) PlayerPrefs.SetString(CURRENT_LANGUAGE_KEY, "KOR");
            // The key was just written if it was missing, so the "KOR" fallback here is never
            // used. ApplyLanguagePack does not save its argument.
            ApplyLanguagePack(PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY, "KOR"));

            // ApplyLanguagePack has already set langs for a known value; any other falls to English.
            if (PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY) == "KOR") langs = Languages.Korean;
            else langs = Languages.English;
        }

        /// <summary>
        /// The handler is added here and removed in OnDisable, so a disabled or destroyed
        /// controller gets no CreateCharacter calls and the static event drops its reference.
        /// </summary>
        private void OnEnable()
        {
            PlayerController.CreateCharacter += CharacterTypeLanguage;
        }

        private void OnDisable()
        {
            PlayerController.CreateCharacter -= CharacterTypeLanguage;
        }
        #endregion

        /// <summary>
        /// Writes the labels whose strings come from the key-reading getters, with the font chosen
        /// by langs. The text follows the saved key and the font follows langs, so both must name
        /// the same language before this runs. If langs is neither value, no label changes.
        /// </summary>
        public void ApplyTextByLanguage()
        {
            TextByLanguage(uiStuff.authSaveText, authenticationSuccess.SaveAuthenticationNotice());
            TextByLanguage(uiStuff.authLoadText, authenticationSuccess.LoadAuthenticationNotice());

            TextByLanguage(uiStuff.goMultiplay, GoMultiplay());

            TextByLanguage(uiStuff.dailyTitleText, DailyX2());
            TextByLanguage(uiStuff.completeDailyAmount, CompleteDailyX2());

            TextByLanguage(uiStuff.levelupAskTitleText, ReallyLevelUp());
            TextByLanguage(uiStuff.levelupAskNoticeText, ReallyLevelUpWarning());

            TextByLanguage(uiStuff.pleaseBackupText, PleaseBackup());

            TextByLanguage(uiStuff.chestText, gameOverText.Chest());
            TextByLanguage(uiStuff.presentText, gameOverText.Present());

            TextByLanguage(uiStuff.loadingText, Loading());
        }

        #region language_pack
        /// <summary>
        /// Sets langs before the pack because the pack's last step, StartMapNameChange, and the
        /// ApplyTextByLanguage call after it both read it. The coroutine and the
        /// ApplyTextByLanguage getters read the saved key instead of this argument, so the key must
        /// already hold the new value for all labels to agree. Any string other than "KOR" or "ENG"
        /// runs no pack and leaves langs unchanged.
        /// </summary>
        public void ApplyLanguagePack(string lang)
        {
            switch (lang)
            {
                case "KOR":
                    langs = Languages.Korean;
                    KoreanLanguagePack();
                    break;
                case "ENG":
                    langs = Languages.English;
                    EnglishLanguagePack();
                    break;
            }

            // Runs for every argument, including unknown ones.
            ApplyTextByLanguage();
        }
        /// <summary>
        /// Text references in the scene. The packs write the labels, ApplyTextByLanguage writes the
        /// authentication, multiplay, daily, level-up question, backup, reward and loading texts,
        /// and special is written only by CharacterTypeLanguage.
        /// </summary>
        [System.Serializable]
        public class UIStuff
        {
            /// <summary>
            /// The packs set only the font of these two, never their text.
            /// </summary>
            public Text shopItemName;
            public Text shopItemInfo;

            public Text leftBtn;
            public Text rightBtn;

            /// <summary>
            /// Four-colour copies of the left and right buttons; they get the same strings as
            /// leftBtn and rightBtn.
            /// </summary>
            public Text leftBtnFour;
            public Text rightBtnFour;

            public Text OPBGM;
            public Text OPSound;
            public Text OPMigration;
            public Text OPReview;
            public Text OPShare;
            public Text OPRank;
            public Text OPLanguage;

            public Text special;

            public Text charListNotice;

            public Text startDice;
            public Text startGoldDice;
            public Text startShop;
            public Text startCharacter;
            public Text startOption;
            public Text startMapName;

            public Text levelUpText;

            public Text cashRainbow1;
            public Text cashRainbow6;
            public Text cashRainbow12;

            public Text cashAdsPass;

            public Text singlePlayStartMessage;

            [Header("Character Infomation Window UI Stuff")]
            public CharInfoWindow charInfoWindow;
            /// <summary>
            /// ciCoin3, ciCombo3, ciLucky2 and ciLucky3 have no source string, and both packs clear
            /// them to empty.
            /// </summary>
            [System.Serializable]
            public class CharInfoWindow
            {
                public Text ciSpecialText;
                public Text ciCoinText;
                public Text ciObstacleText;
                public Text ciTimeText;
                public Text ciComboText;
                public Text ciLuckyText;

                public Text ciCoin1;
                public Text ciCoin2;
                public Text ciCoin3;
                public Text ciObstacle1;
                public Text ciObstacle2;
                public Text ciObstacle3;
                public Text ciTime1;
                public Text ciTime2;
                public Text ciCombo1;
                public Text ciCombo2;
                public Text ciCombo3;
                public Text ciLucky1;
                public Text ciLucky2;
                public Text ciLucky3;

                public Text networkFailTiem;

                public Text singleplayT;
                public Text multiplayT;

                public Text ciStop;
                public Text ciChange;
                public Text ciHidden;
                public Text ciGoBack;
            }

            [Header("Authentication")]
            public Text authSaveText;
            public Text authLoadText;

            [Header("Multiplay")]
            public Text goMultiplay;

            [Header("Daily")]
            public Text dailyTitleText;
            public Text completeDailyAmount;

            [Header("레벨업 페이지 주사위")]
            public Text levelupDice;
            public Text levelupGoldDice;

            [Header("레벨업 페이지 레벨업 진행 여부")]
            public Text levelupAskTitleText;
            public Text levelupAskNoticeText;

            [Header("경고문")]
            public Text pleaseBackupText;

            [Header("게임 종료 후 보상 메세지")]
            public Text chestText;
            public Text presentText;

            [Header("로딩 텍스트")]
            public Text loadingText;
        }

        /// <summary>
        /// Every Text goes through KoreanText and every TextMesh through KoreanTextmesh, so the
        /// font, and for TextMesh the material, changes with each string. StartMapNameChange is
        /// called last and relies on langs already being Korean, which ApplyLanguagePack sets
        /// before calling this.
        /// </summary>
        private void KoreanLanguagePack()
        {
            // Started first because it may wait several frames for a current character while the
            // rest is written at once. Each call starts a new coroutine, and each waiting
            // coroutine writes the special label once.
            StartCoroutine(CRCharacterTypeLanguage());

            KoreanText(uiStuff.OPBGM, BGM.Korean);
            KoreanText(uiStuff.OPSound, sound.Korean);
            KoreanText(uiStuff.OPMigration, migration.Korean);
            KoreanText(uiStuff.OPReview, review.Korean);
            KoreanText(uiStuff.OPShare, share.Korean);
            KoreanText(uiStuff.OPRank, rank.Korean);
            KoreanText(uiStuff.OPLanguage, optionlanguage.Korean);

            KoreanText(uiStuff.leftBtn, leftBtn.Korean);
            KoreanText(uiStuff.rightBtn, rightBtn.Korean);

            // The four-colour map buttons reuse the same leftBtn and rightBtn pair.
            KoreanText(uiStuff.leftBtnFour, leftBtn.Korean);
            KoreanText(uiStuff.rightBtnFour, rightBtn.Korean);

            KoreanText(uiStuff.charListNotice, charlistnotice.Korean);

            KoreanText(uiStuff.startDice, startMenu.dice.Korean);
            KoreanText(uiStuff.startGoldDice, startMenu.goldDice.Korean);
            KoreanText(uiStuff.startShop, startMenu.shop.Korean);
            KoreanText(uiStuff.startCharacter, startMenu.character.Korean);
            KoreanText(uiStuff.startOption, startMenu.option.Korean);

            // Category tabs are TextMesh, so they use the variant that also swaps the renderer's
            // material.
            KoreanTextmesh(catestuff.normal, categorys.korNormal);
            KoreanTextmesh(catestuff.zigzag, categorys.korZigzag);
            KoreanTextmesh(catestuff.fourColor, categorys.korfourColor);

            KoreanTextmesh(catestuff.coinShop, shopCategorys.korCoinShop);
            KoreanTextmesh(catestuff.pointShop, shopCategorys.korPointShop);
            KoreanTextmesh(catestuff.rainbowDiamondShop, shopCategorys.korRainbowDiamondShop);

            // Only the font changes here; these two keep whatever text they already show.
            uiStuff.shopItemName.font = fonts.Korean;
            uiStuff.shopItemInfo.font = fonts.Korean;

            KoreanText(uiStuff.charInfoWindow.ciCoinText, charInfoWindow.coin.Korean);
            KoreanText(uiStuff.charInfoWindow.ciTimeText, charInfoWindow.time.Korean);
            KoreanText(uiStuff.charInfoWindow.ciComboText, charInfoWindow.combo.Korean);
            KoreanText(uiStuff.charInfoWindow.ciLuckyText, charInfoWindow.lucky.Korean);
            KoreanText(uiStuff.charInfoWindow.ciObstacleText, charInfoWindow.obstacle.Korean);

            KoreanText(uiStuff.charInfoWindow.ciStop, charInfoWindow.stop.Korean);
            KoreanText(uiStuff.charInfoWindow.ciChange, charInfoWindow.change.Korean);
            KoreanText(uiStuff.charInfoWindow.ciGoBack, charInfoWindow.goBack.Korean);
            KoreanText(uiStuff.charInfoWindow.ciHidden, charInfoWindow.hidden.Korean);

            KoreanText(uiStuff.charInfoWindow.ciCoin1, charInfoWindow.coin1.Korean);
            KoreanText(uiStuff.charInfoWindow.ciCoin2, charInfoWindow.coin2.Korean);
            // No string exists for the third coin line, so it is cleared.
            KoreanText(uiStuff.charInfoWindow.ciCoin3, string.Empty);
            KoreanText(uiStuff.charInfoWindow.ciObstacle1, charInfoWindow.obstacle1.Korean);
            KoreanText(uiStuff.charInfoWindow.ciObstacle2, charInfoWindow.obstacle2.Korean);
            KoreanText(uiStuff.charInfoWindow.ciObstacle3, charInfoWindow.obstacle3.Korean);

            KoreanText(uiStuff.charInfoWindow.ciTime1, charInfoWindow.time1.Korean);
            KoreanText(uiStuff.charInfoWindow.ciTime2, charInfoWindow.time2.Korean);
            KoreanText(uiStuff.charInfoWindow.ciCombo1, charInfoWindow.combo1.Korean);
            KoreanText(uiStuff.charInfoWindow.ciCombo2, charInfoWindow.combo2.Korean);
            KoreanText(uiStuff.charInfoWindow.ciCombo3, string.Empty);
            KoreanText(uiStuff.charInfoWindow.ciLucky1, charInfoWindow.lucky1.Korean);
            KoreanText(uiStuff.charInfoWindow.ciLucky2, string.Empty);
            KoreanText(uiStuff.charInfoWindow.ciLucky3, string.Empty);
            KoreanText(uiStuff.charInfoWindow.networkFailTiem, charInfoWindow.networkFail.Korean);
            KoreanText(uiStuff.charInfoWindow.singleplayT, charInfoWindow.singleplayT.Korean);
            KoreanText(uiStuff.charInfoWindow.multiplayT, charInfoWindow.multiplayT.Korean);

            KoreanText(uiStuff.cashRainbow1, cash.rainbow1.Korean);
            KoreanText(uiStuff.cashRainbow6, cash.rainbow6.Korean);
            KoreanText(uiStuff.cashRainbow12, cash.rainbow12.Korean);
            KoreanText(uiStuff.cashAdsPass, cash.adsPass.Korean);

            KoreanText(uiStuff.singlePlayStartMessage, singlePlayStartMessage.Korean);

            // The level-up page dice labels show the Korean names of the normal and gold level-up
            // cards from shop.
            KoreanText(uiStuff.levelupDice, shop.normalCard.Korean);
            KoreanText(uiStuff.levelupGoldDice, shop.goldCard.Korean);

            StartMapNameChange();
        }

        /// <summary>
        /// Mirrors KoreanLanguagePack step for step with the English members and fonts. A label
        /// added to only one pack keeps its previous language after switching to the other.
        /// </summary>
        private void EnglishLanguagePack()
        {
            StartCoroutine(CRCharacterTypeLanguage());

            EnglishText(uiStuff.OPBGM, BGM.English);
            EnglishText(uiStuff.OPSound, sound.English);
            EnglishText(uiStuff.OPMigration, migration.English);
            EnglishText(uiStuff.OPReview, review.English);
            EnglishText(uiStuff.OPShare, share.English);
            EnglishText(uiStuff.OPRank, rank.English);
            EnglishText(uiStuff.OPLanguage, optionlanguage.English);

            EnglishText(uiStuff.leftBtn, leftBtn.English);
            EnglishText(uiStuff.rightBtn, rightBtn.English);

            EnglishText(uiStuff.leftBtnFour, leftBtn.English);
            EnglishText(uiStuff.rightBtnFour, rightBtn.English);

            EnglishText(uiStuff.charListNotice, charlistnotice.English);

            EnglishText(uiStuff.startDice, startMenu.dice.English);
            EnglishText(uiStuff.startGoldDice, startMenu.goldDice.English);
            EnglishText(uiStuff.startShop, startMenu.shop.English);
            EnglishText(uiStuff.startCharacter, startMenu.character.English);
            EnglishText(uiStuff.startOption, startMenu.option.English);

            EnglishTextmesh(catestuff.normal, categorys.engNormal);
            EnglishTextmesh(catestuff.zigzag, categorys.engZigzag);
            EnglishTextmesh(catestuff.fourColor, categorys.engfourColor);

            EnglishTextmesh(catestuff.coinShop, shopCategorys.engCoinShop);
            EnglishTextmesh(catestuff.pointShop, shopCategorys.engPointShop);
            EnglishTextmesh(catestuff.rainbowDiamondShop, shopCategorys.engRainbowDiamondShop);

            uiStuff.shopItemName.font = fonts.English;
            uiStuff.shopItemInfo.font = fonts.English;

            EnglishText(uiStuff.charInfoWindow.ciCoinText, charInfoWindow.coin.English);
            EnglishText(uiStuff.charInfoWindow.ciTimeText, charInfoWindow.time.English);
            EnglishText(uiStuff.charInfoWindow.ciComboText, charInfoWindow.combo.English);
            EnglishText(uiStuff.charInfoWindow.ciLuckyText, charInfoWindow.lucky.English);
            EnglishText(uiStuff.charInfoWindow.ciObstacleText, charInfoWindow.obstacle.English);

            EnglishText(uiStuff.charInfoWindow.ciStop, charInfoWindow.stop.English);
            EnglishText(uiStuff.charInfoWindow.ciChange, charInfoWindow.change.English);
            EnglishText(uiStuff.charInfoWindow.ciGoBack, charInfoWindow.goBack.English);
            EnglishText(uiStuff.charInfoWindow.ciHidden, charInfoWindow.hidden.English);

            EnglishText(uiStuff.charInfoWindow.ciCoin1, charInfoWindow.coin1.English);
            EnglishText(uiStuff.charInfoWindow.ciCoin2, charInfoWindow.coin2.English);
            EnglishText(uiStuff.charInfoWindow.ciCoin3, string.Empty);
            EnglishText(uiStuff.charInfoWindow.ciObstacle1, charInfoWindow.obstacle1.English);
            EnglishText(uiStuff.charInfoWindow.ciObstacle2, charInfoWindow.obstacle2.English);
            EnglishText(uiStuff.charInfoWindow.ciObstacle3, charInfoWindow.obstacle3.English);

            EnglishText(uiStuff.charInfoWindow.ciTime1, charInfoWindow.time1.English);
            EnglishText(uiStuff.charInfoWindow.ciTime2, charInfoWindow.time2.English);
            EnglishText(uiStuff.charInfoWindow.ciCombo1, charInfoWindow.combo1.English);
            EnglishText(uiStuff.charInfoWindow.ciCombo2, charInfoWindow.combo2.English);
            EnglishText(uiStuff.charInfoWindow.ciCombo3, string.Empty);
            EnglishText(uiStuff.charInfoWindow.ciLucky1, charInfoWindow.lucky1.English);
            EnglishText(uiStuff.charInfoWindow.ciLucky2, string.Empty);
            EnglishText(uiStuff.charInfoWindow.ciLucky3, string.Empty);
            EnglishText(uiStuff.charInfoWindow.networkFailTiem, charInfoWindow.networkFail.English);
            EnglishText(uiStuff.charInfoWindow.singleplayT, charInfoWindow.singleplayT.English);
            EnglishText(uiStuff.charInfoWindow.multiplayT, charInfoWindow.multiplayT.English);

            EnglishText(uiStuff.cashRainbow1, cash.rainbow1.English);
            EnglishText(uiStuff.cashRainbow6, cash.rainbow6.English);
            EnglishText(uiStuff.cashRainbow12, cash.rainbow12.English);
            EnglishText(uiStuff.cashAdsPass, cash.adsPass.English);

            EnglishText(uiStuff.singlePlayStartMessage, singlePlayStartMessage.English);

            EnglishText(uiStuff.levelupDice, shop.normalCard.English);
            EnglishText(uiStuff.levelupGoldDice, shop.goldCard.English);

            StartMapNameChange();
        }

        /// <summary>
        /// Writes allTypeStartMapName's result to startMapName in the font for langs. Both calls
        /// see the same langs, so text and font agree, and a langs value outside the two languages
        /// leaves the label unchanged. For example, langs Korean with map FourColor writes
        /// mapName.fourColor.Korean using fonts.Korean.
        /// </summary>
        public void StartMapNameChange()
        {
            switch (langs)
            {
                case Languages.Korean:
                    KoreanText(uiStuff.startMapName, allTypeStartMapName());
                    break;
                case Languages.English:
                    EnglishText(uiStuff.startMapName, allTypeStartMapName());
                    break;
            }
        }

        /// <summary>
        /// Checks once per frame until CharacterManager has a current character. This way a pack
        /// applied before any character exists still labels the special skill once one appears,
        /// using the saved key at that moment.
        /// </summary>
        private IEnumerator CRCharacterTypeLanguage()
        {
            while (CharacterManager.Instance.currentCharacter == null)
                yield return null;

            // Needs a Character component on the current character object; if it is missing,
            // GetComponent gives null and the handler throws on specialType.
            CharacterTypeLanguage(CharacterManager.Instance.currentCharacter.GetComponent<Character>());
        }

        /// <summary>
        /// Also the CreateCharacter handler. It reads the saved key rather than langs, and a value
        /// other than "KOR" or "ENG" changes nothing. For example, a saved "ENG" with specialType 2
        /// writes specialguide.chargeTime.English using fonts.English.
        /// </summary>
        public void CharacterTypeLanguage(Character charData)
        {
            string currentLanguage = PlayerPrefs.GetString(CURRENT_LANGUAGE_KEY);

            if (currentLanguage == "KOR")
            {
                switch (charData.specialType)
                {
                    // Type 0 has no special skill, so the label is cleared. Types above 2 keep
                    // whatever text it showed before.
                    case 0:
                        KoreanText(uiStuff.special, "");
                        break;
                    case 1:
                        KoreanText(uiStuff.special, specialguide.universal.Korean);
                        break;
                    case 2:
                        KoreanText(uiStuff.special, specialguide.chargeTime.Korean);
                        break;
                }
            }
            else if (currentLanguage == "ENG")
            {
                switch (charData.specialType)
                {
                    case 0:
                        EnglishText(uiStuff.special, "");
                        break;
                    case 1:
                        EnglishText(uiStuff.special, specialguide.universal.English);
                        break;
                    case 2:
                        EnglishText(uiStuff.special, specialguide.chargeTime.English);
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the font before the text, so the new string is drawn with the Korean font. A null
        /// ui throws before either is assigned.
        /// </summary>
        public void KoreanText(Text ui, string text)
        {
            ui.font = fonts.Korean;
            ui.text = text;
        }

        /// <summary>
        /// TextMesh draws through its MeshRenderer's material, so the material paired with the font
        /// in Fonts is set along with it. This needs a MeshRenderer on the same object.
        /// </summary>
        public void KoreanTextmesh(TextMesh ui, string text)
        {
            ui.gameObject.GetComponent<MeshRenderer>().material = fonts.KoreanMaterial;
            ui.font = fonts.Korean;
            ui.text = text;
        }

        /// <summary>
        /// English counterpart of KoreanText, with the same font-then-text order.
        /// </summary>
        public void EnglishText(Text ui, string text)
        {
            ui.font = fonts.English;
            ui.text = text;
        }

        /// <summary>
        /// English counterpart of KoreanTextmesh; it needs the same MeshRenderer.
        /// </summary>
        public void EnglishTextmesh(TextMesh ui, string text)
        {
            ui.gameObject.GetComponent<MeshRenderer>().material = fonts.EnglishMaterial;
            ui.font = fonts.English;
            ui.text = text;
        }

        /// <summary>
        /// Sends the write to the Korean or English setter by langs; for any other langs value
        /// nothing is written.
        /// </summary>
        public void TextByLanguage(Text ui, string text)
        {
            switch (langs)
            {
                case Languages.Korean:
                    KoreanText(ui, text);
                    break;
                case Languages.English:
                    EnglishText(ui, text);
                    break;
            }
        }

        /// <summary>
        /// TextMesh version of TextByLanguage, so the material is swapped too; it writes nothing
        /// when langs is neither value.
        /// </summary>
        public void TextmeshByLanguage(TextMesh ui, string text)
        {
            switch (langs)
            {
                case Languages.Korean:
                    KoreanTextmesh(ui, text);
                    break;
                case Languages.English:
                    EnglishTextmesh(ui, text);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Basic single-line Korean/English pair. Callers choose one member by langs or by the
        /// saved key.
        /// </summary>
        [System.Serializable]
        public class Language
        {
            public string Korean;
            public string English;
        }

        /// <summary>
        /// Same pair as Language, but shown as multi-line fields in the inspector for longer
        /// messages.
        /// </summary>
        [System.Serializable]
        public class TextArea
        {
            [TextArea]
            public string Korean;
            [TextArea]
            public string English;
        }

        /// <summary>
        /// Name plus longer description per language for one shop entry.
        /// </summary>
        [System.Serializable]
        public class Items
        {
            public string Korean;
            [TextArea]
            public string KoreanInfo;
            public string English;
            [TextArea]
            public string EnglishInfo;
        }

        /// <summary>
        /// One entry per purchase option, each written to the cashRainbow or cashAdsPass Text of
        /// the same size.
        /// </summary>
        [System.Serializable]
        public class Cash
        {
            [Header("무지개 다이아몬드 1개")]
            public TextArea rainbow1;

            [Header("무지개 다이아몬드 6개")]
            public TextArea rainbow6;

            [Header("무지개 다이아몬드 12개 + 광고 제거")]
            public TextArea rainbow12;

            [Header("광고 제거")]
            public TextArea adsPass;
        }

        /// <summary>
        /// One pair for each of the three Map values that allTypeStartMapName handles.
        /// </summary>
        [System.Serializable]
        public class MapName
        {
            [Header("노멀맵")]
            public Language normal;

            [Header("지그재그맵")]
            public Language zigzag;

            [Header("4색맵")]
            public Language fourColor;
        }

        [System.Serializable]
        public class Shop
        {
            [Header("LV1 캐릭터 상자")]
            public Items lv1chest;

            [Header("LV2 캐릭터 상자")]
            public Items lv2chest;

            [Header("LV3 캐릭터 상자")]
            public Items lv3chest;

            [Header("LV4 캐릭터 상자")]
            public Items lv4chest;

            [Header("LV5 캐릭터 상자")]
            public Items lv5chest;

            [Header("주사위")]
            public Items dice;

            [Header("황금 주사위")]
            public Items goldDice;

            [Header("일반 레벨업 카드")]
            public Items normalCard;

            [Header("골드 레벨업 카드")]
            public Items goldCard;

            [Header("일반 캐릭터 박스")]
            public Items characterBox;

            [Header("레인보우 박스")]
            public Items rainbowBox;

            [Header("레인보우 캐릭터 박스")]
            public Items rainbowCharacterBox;

            [Header("장난감 총")]
            public Items popgun;
        }

        /// <summary>
        /// Each language has a Font used for both Text and TextMesh, and a Material used only for
        /// TextMesh renderers.
        /// </summary>
        [System.Serializable]
        public class Fonts
        {
            public Font Korean;
            public Material KoreanMaterial;
            public Font English;
            public Material EnglishMaterial;
        }

        [System.Serializable]
        public class Prefab
        {
            public GameObject treasureBox;
            public GameObject normalChanger;
            public GameObject uniqueChanger;
        }

        /// <summary>
        /// specialType 1 shows universal and specialType 2 shows chargeTime; type 0 clears the
        /// label instead.
        /// </summary>
        [System.Serializable]
        public class Special
        {
            [Header("일정 블럭까지 장애물을 제거한다")]
            public TextArea universal;

            [Header("플레이 시간을 충전한다")]
            public TextArea chargeTime;
        }

        [System.Serializable]
        public class PlayNotice
        {
            [Header("뒤로 물러서기 장애물 적용 알림")]
            public Language BackOff;

            [Header("버튼 체인지 장애물 적용 알림")]
            public Language ButtonChange;
        }

        [System.Serializable]
        public class StartMenu
        {
            [Header("주사위")]
            public Language dice;

            [Header("황금 주사위")]
            public Language goldDice;

            [Header("상점")]
            public Language shop;

            [Header("캐릭터")]
            public Language character;

            [Header("옵션")]
            public Language option;
        }

        /// <summary>
        /// Chest and Present follow the saved key: exactly "KOR" gives Korean, and anything else
        /// gives English.
        /// </summary>
        [System.Serializable]
        public class GameOverText
        {
            public Language chest;
            public Language present;

            public string Chest()
            {
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR") return chest.Korean;
                return chest.English;
            }

            public string Present()
            {
                if (PlayerPrefs.GetString(LanguageController.CURRENT_LANGUAGE_KEY) == "KOR") return present.Korean;
                return present.English;
            }
        }

        /// <summary>
        /// TextMesh labels for the character-list and shop tabs. Both packs write them with a font
        /// and material swap.
        /// </summary>
        [System.Serializable]
        public class CategoryStuff
        {
            [Header("캐릭터 리스트 카테고리")]
            public TextMesh normal;
            public TextMesh zigzag;
            public TextMesh fourColor;

            [Header("상점 리스트 카테고리")]
            public TextMesh coinShop;
            public TextMesh pointShop;
            public TextMesh rainbowDiamondShop;
        }
    }
}
