/*
 * Describes one playable character as inspector data and turns it into level-scaled gameplay
 * values. The character's level and unlock state live in PlayerPrefs under englishName, capped at
 * 10 when read, and most getters either multiply a base value from levelUp or multiplayAbility by
 * that level or count the level thresholds reached. Awake runs Reset, which zeroes the levelUp
 * values of every style flag that is off, so those getters return 0 for abilities the character
 * lacks. CharacterError checks that the number of style flags fits the character type, and Unlock
 * writes level 1 and reports to FirebaseManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using QuasaBex;

public class Character : MonoBehaviour
{
    [Header("캐릭터 이미지")]
    public Sprite isImage;
    [Header("캐릭터 타입")]
    public CharacterType isType;
    [Header("캐릭터 스타일")]
    public Style isStyle;
    [Header("카테고리")]
    public Category mainCategory;
    public Category subCategory;
    [Header("캐릭터 이름")]
    public string koreanName;
    /// <summary>
    /// Also serves as the PlayerPrefs key for this character's level and unlock state, so changing
    /// it detaches the character from its saved progress.
    /// </summary>
    public string englishName;
    [Header("캐릭터 요약")]
    public string koreanNote;
    public string englishNote;
    [Header("무료 캐릭터 여부")]
    public bool isFree;
    [Header("네트워크 능력치")]
    public MultiplayAbility multiplayAbility;
    [Header("레벨업시 증가하는 능력치")]
    public LevelUp levelUp;
    [Header("생명력")]
    public int heart;
    [Header("스페셜 버튼")]
    [Header("아래 타입을 참조")]
    [Header("스페셜 버튼 타입")]
    public int specialType;
    [Header("1. 장애물 삭제 (개수)")]
    public int deleteObstacle;
    public int deleteObstacleCount;
    [Header("2. 전체 플레인 파괴 시간 초기화 (개수)")]
    public int chargeTime;

    /// <summary>
    /// Ability flags: Reset zeroes the matching levelUp values when a flag is off, and
    /// CharacterError requires exactly one flag for Normal and exactly two for Unique or Super.
    /// </summary>
    [System.Serializable]
    public class Style
    {
        public bool coin;
        public bool obstacle;
        public bool time;
        public bool combo;
        public bool lucky; 
    }

    [System.Serializable]
    public class MultiplayAbility
    {
        [Header("네트워크 공격 타입")]
        public AttackType attackType;
        [Header("공격 타입이 스톱일 경우 정지되는 시간 (기본)")]
        public float attackedStopTime;
        [Header("공격 타입이 스톱일 경우 정지되는 시간 (레벨 1당 증가치)")]
        public float attackedStopTimeIncrease;
        [Header("공격 타입이 히든일 경우 블라인드 시간 (기본)")]
        public float hiddenBlindTime;
        [Header("공격 타입이 히든일 경우 블라인드 시간 (레벨 1당 증가치")]
        public float hiddenBlindTimeIncrease;
        [Header("공격 아이템 사용 가능 횟수")]
        public int itemAvailableCount;

        [Header("네트워크 점프 실패 시간(초) 줄이기 (캐릭터 레벨 1당 증가)")]
        public float minusJumpFailedTime = 0.05f;
    }

    [System.Serializable]
    public class LevelUp
    {
        [Header("장애물 삭제 버튼 (개수)")]
        public AddDeleteObstacle addDeleteObstacle;

        [System.Serializable]
        public class AddDeleteObstacle
        {
            [Header("장애물 삭제 버튼이 1 증가하는 레벨")]
            public int[] level;
        }

        [Header("장애물 삭제 칸 (개수)")]
        public AddPlaneDeleteObstacle addPlaneDeleteObstacle;

        [System.Serializable]
        public class AddPlaneDeleteObstacle
        {
            [Header("증가하는 장애물 삭제 칸 수")]
            public int addAmount;
            [Header("장애물 삭제 칸 개수 증가하는 레벨")]
            public int[] level;
        }
        [Header("생명력")]
        public Heart heart;

        [System.Serializable]
        public class Heart
        {
            [Header("생명력이 1 증가하는 레벨")]
            public int[] level;
        }

        [Header("코인이 증가하는 수")]
        public CoinUp coinUp;

        [System.Serializable]
        public class CoinUp
        {
            [Header("코인이 1 증가하는 레벨")]
            public int[] level;
        }

        [Header("코인이 나올 확률")]
        public float coinFrequency;
        [Header("게임 시작할 때 장애물이 나올 확률 (계속 상승, 최대 장애물 확률까지)")]
        public float obstacleFrequency;
        [Header("장애물이 나올 확률 증가치")]
        public float obstacleFrequencyIncrease;
        [Header("최대 장애물이 나올 확률")]
        public float maxObstacleFrequency;
        [Header("아이템이 나오는 최소 플레인 넘버")]
        public int minimumPlaneNumberOfCreateItem;
        [Header("일정 플레인에 도달했을 때 회복되는 시간 (전체 시간의 %)")]
        public float destroyTimeIncreasePersent;
        [Header("플레인 총 파괴시간")]
        public float totalTimeToDestroyPlane;
        [Header("콤보 연결 딜레이 시간")]
        public float maximumTimeToComboDelay;
        [Header("보물 상자가 나올 확률")]
        public float chestProbabilities;
        [Header("주사위(레벨업 카드)가 나올 확률")]
        public float normalCardProbabilities;
        [Header("콤보 성공시 증가하는 파괴 지연 시간(초)")]
        public float increaseComboTime = 0.005f;
    }

    #region 확률 계산

    /// <summary>
    /// Every getter in this group returns the base value times CharacterLevel, so a character with
    /// no stored level gets 0, and coinFrequency 0.1 at level 3 gives 0.3.
    /// </summary>
    public float CoinFrequency()
    {
        return (levelUp.coinFrequency * CharacterLevel());
    }

    public float ObstacleFrequency()
    {
        return (levelUp.obstacleFrequency * CharacterLevel());
    }

    public float ObstacleFrequencyIncrease()
    {
        return (levelUp.obstacleFrequencyIncrease * CharacterLevel());
    }

    public float MaxObstacleFrequency()
    {
        return (levelUp.maxObstacleFrequency * CharacterLevel());
    }

    public float DestroyTimeIncreasePersent()
    {
        return (levelUp.destroyTimeIncreasePersent * CharacterLevel());
    }

    public float TotalTimeToDestroyPlane()
    {
        return (levelUp.totalTimeToDestroyPlane * CharacterLevel());
    }

    public float MaximumTimeToComboDelay()
    {
        return (levelUp.maximumTimeToComboDelay * CharacterLevel());
    }

    public float IncreaseComboTime()
    {
        return (levelUp.increaseComboTime * CharacterLevel());
    }

    public float ChestProbabilities()
    {
        return (levelUp.chestProbabilities * CharacterLevel());
    }

    public float NormalCardProbabilities()
    {
        return (levelUp.normalCardProbabilities * CharacterLevel());
    }


    /// <summary>
    /// Unique and Super characters report subCategory; Normal ones fall back to mainCategory.
    /// </summary>
    public Category SubCategory()
    {
        if (isType == CharacterType.Unique || isType == CharacterType.Super)
        {
            return subCategory;
        }

        return mainCategory;
    }

    public float MinusJumpFailedTime()
    {
        return (multiplayAbility.minusJumpFailedTime * CharacterLevel());
    }

    /// <summary>
    /// Only a Stop attacker gets a nonzero time: the base plus the increase per level, e.g. 1.0 +
    /// 0.1 × 5 = 1.5 seconds at level 5.
    /// </summary>
    public float AttackedStopTime()
    {
        if (multiplayAbility.attackType == AttackType.Stop)
        {
            return (multiplayAbility.attackedStopTime + multiplayAbility.attackedStopTimeIncrease * CharacterLevel());
        }

        return 0;
    }

    /// <summary>
    /// Same shape as AttackedStopTime, but it applies only to the Hidden attack type.
    /// </summary>
    public float HiddenBlindTime()
    {
        if (multiplayAbility.attackType == AttackType.Hidden)
        {
            return (multiplayAbility.hiddenBlindTime + multiplayAbility.hiddenBlindTimeIncrease * CharacterLevel());
        }

        return 0;
    }

    /// <summary>
    /// Adds one heart for each entry in levelUp.heart.level that the current level has reached, and
    /// the entries need not be sorted. For example, heart 3 with levels {2, 5, 8} at level 6 gives
    /// 3 + 2 = 5.
    /// </summary>
    public int Heart()
    {
        int heartArray = levelUp.heart.level.Length;
        int heartIncrease = 0;

        for (int i = 0; i < levelUp.heart.level.Length; i++)
        {
            if (heartArray > 0 && CharacterLevel() >= levelUp.heart.level[i])
            {
                heartIncrease++;
                heartArray--;
            }
        }

        return heart + heartIncrease;
    }

    /// <summary>
    /// Counts the coinUp thresholds reached only when the coin flag is set; otherwise returns 0.
    /// </summary>
    public int CoinUp()
    {
        if (isStyle.coin)
        {
            int coinArray = levelUp.coinUp.level.Length;
            int coinIncrease = 0;

            for (int i = 0; i < levelUp.coinUp.level.Length; i++)
            {
                if (coinArray > 0 && CharacterLevel() >= levelUp.coinUp.level[i])
                {
                    coinIncrease++;
                    coinArray--;
                }
            }
            return coinIncrease;
        }
        return 0;
    }

    /// <summary>
    /// Returns the base deleteObstacle plus one for each addDeleteObstacle level reached.
    /// </summary>
    public int DeleteObstacle()
    {
        int obstacleArray = levelUp.addDeleteObstacle.level.Length;
        int obstacleIncrease = 0;

        for (int i = 0; i < levelUp.addDeleteObstacle.level.Length; i++)
        {
            if (obstacleArray > 0 && CharacterLevel() >= levelUp.addDeleteObstacle.level[i])
            {
                obstacleIncrease++;
                obstacleArray--;
            }
        }
        return deleteObstacle + obstacleIncrease;
    }

    /// <summary>
    /// Each threshold reached adds addAmount rather than one: addAmount 2 with levels {3, 7} at
    /// level 7 gives deleteObstacleCount + 4.
    /// </summary>
    public int DeleteObstacleCount()
    {
        int obstacleCountArray = levelUp.addPlaneDeleteObstacle.level.Length;
        int obstacleCountIncrease = 0;

        for (int i = 0; i < levelUp.addPlaneDeleteObstacle.level.Length; i++)
        {
            if (obstacleCountArray > 0 && CharacterLevel() >= levelUp.addPlaneDeleteObstacle.level[i])
            {
                obstacleCountIncrease += levelUp.addPlaneDeleteObstacle.addAmount;
                obstacleCountArray--;
            }
        }
        return deleteObstacleCount + obstacleCountIncrease;
    }
    #endregion

    public string category()
    {
        return mainCategory.ToString();
    }

    /// <summary>
    /// Korean returns the Korean name, while English and any other language return the English
    /// name.
    /// </summary>
    public string CharacterName()
    {
        if (LanguageController.Instance.langs == Languages.Korean)
            return koreanName;
        else if (LanguageController.Instance.langs == Languages.English)
            return englishName;
        else
            return englishName;
    }

    public string CharacterNote()
    {
        if (LanguageController.Instance.langs == Languages.Korean)
            return koreanNote;
        else if (LanguageController.Instance.langs == Languages.English)
            return englishNote;
        else
            return englishNote;
    }

    /// <summary>
    /// Reads the stored level for englishName, which is 0 when no entry exists, and caps it at 10,
    /// so a stored 12 returns 10.
    /// </summary>
    public int CharacterLevel()
    {
        if (PlayerPrefs.GetInt(englishName) >= 10)
            return 10;

        return PlayerPrefs.GetInt(englishName);
    }

    /// <summary>
    /// A free character counts as unlocked without any stored entry; any other character needs a
    /// stored value above 0.
    /// </summary>
    public bool IsUnlocked
    {
        get
        {
            return isFree || PlayerPrefs.GetInt(englishName, 0) > 0;
        }
    }

    public enum CharacterType
    {
        Normal = 0,
        Unique = 1,
        Super = 2
    }

    public enum Category
    {
        Normal = 0,
        Zigzag = 1,
        FourColor = 2,
    }

    /// <summary>
    /// Both branches return true. Writing 1 also sets the level to 1, because CharacterLevel reads
    /// the same key, and Save flushes it before the Firebase record is sent.
    /// </summary>
    public bool Unlock()
    {
        if (IsUnlocked)
            return true;
        
        PlayerPrefs.SetInt(englishName, 1);
        PlayerPrefs.Save();
        FirebaseManager.Instance.RecordingCharacterData();


        return true;
    }
    #region 캐릭터 에러 여부
    /// <summary>
    /// Returns true when the number of style flags set does not match the type: Normal needs
    /// exactly 1, Unique and Super need exactly 2. A Unique with coin and time set returns false.
    /// </summary>
    public bool CharacterError()
    {
        int count = 0;
        if (isStyle.coin)
            count++;
        if (isStyle.obstacle)
            count++;
        if (isStyle.time)
            count++;
        if(isStyle.combo)
            count++;
        if (isStyle.lucky)
            count++;

        if (isType == CharacterType.Normal)
        {
            if (count == 1)
                return false;
            return true;
        }
        else if (isType == CharacterType.Unique)
        {
            if (count == 2)
                return false;
            return true;
        }
        else if (isType == CharacterType.Super)
        {
            if (count == 2)
                return false;
            return true;
        }
        return false;
    }
    #endregion

    #region 캐릭터 능력치 초기화
    /// <summary>
    /// Runs Reset when the object loads, so the scaled getters already see zeroed values for unused
    /// styles.
    /// </summary>
    private void Awake()
    {
        Reset();
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset, so
    /// there it clears the inspector values of unset styles as well.
    /// </summary>
    private void Reset()
    {
        if (!isStyle.coin)
        {
            levelUp.coinFrequency = 0;
        }
        if (!isStyle.obstacle)
        {
            levelUp.obstacleFrequency = 0;
            levelUp.obstacleFrequencyIncrease = 0;
            levelUp.maxObstacleFrequency = 0;
        }
        if (!isStyle.time)
        {
            levelUp.destroyTimeIncreasePersent = 0;
            levelUp.totalTimeToDestroyPlane = 0;
        }
        if (!isStyle.combo)
        {
            levelUp.maximumTimeToComboDelay = 0;
            levelUp.increaseComboTime = 0;
        }
        if (!isStyle.lucky)
        {
            levelUp.chestProbabilities = 0;
            levelUp.normalCardProbabilities = 0;
        }
    }
    #endregion
}
