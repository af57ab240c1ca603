using UnityEngine;

public class GameCenterManager : MonoBehaviour
{
    /// <summary>
    /// Stacked headers show a group heading above each field's own heading in the inspector.
    /// </summary>
    [Header("싱글플레이 순위표")]
    [Header("미지의 공간 순위표 ID")]
    public string SingleSpaceOfUnknownID;       // 미지의 공간 순위표 ID
    [Header("지그재그 해변 순위표 ID")]
    public string SingleBeachOfZigzagID;        // 지그재그 해변 순위표 ID
    [Header("무지개 마을 순위표 ID")]
    public string SingleRainbowVillageID;       // 무지개 마을 순위표 ID

    [Header("멀티플레이 순위표")]
    [Header("큐브레이스 랭킹 순위표 ID")]
    public string CubeRaceRankingID;            //  큐브레이스 랭킹 순위표 ID
}
