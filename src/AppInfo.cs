using UnityEngine;
using UnityEngine.SceneManagement;

public class AppInfo : MonoBehaviour
{
    //Singleton!
    public static AppInfo Instance;
    
    [Header("구글플레이")]
    //구글 플레이 개발자 센터 - 게임 선택 - 출시 - 앱 서명 에서 다운로드 링크 추출.
    public string GooglePlayLink; //https://play.google.com/store/apps/details?id=앱체크
    public string ReaderBoardUrl; //https://play.google.com/store/apps/details?id=앱체크 + &showAllReviews=true
    
    [Header ("앱스토어")]
    //앱스토어 커넥트 - 가격 및 판매 가능국가 - 앱 ID 참고
    public string AppStoreLink; //itms-apps://itunes.apple.com/us/app/id앱체크
    public string GameCenterUrl; //appstore-apps://itunes.apple.com/us/app/id앱체크 + ?action=write-review

    void Awake()
    {
        // The first copy persists across scene loads, and any later copy is destroyed before it
        // can replace Instance.
        if (Instance)
        {
            // DestroyImmediate removes the duplicate within this call, not at frame end.
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
