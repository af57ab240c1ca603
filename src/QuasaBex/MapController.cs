/*
 * Runs the map-selection carousel: it lays out one instance of each map prefab in a row around
 * centerPoint, slides the row with a horizontal drag, snaps the nearest map to the center and
 * refreshes the choose button and labels for that map. CreateAndArrangeMaps must run before
 * OnMapListScroller, because the scroller coroutine reads currentMap on every frame. ChooseMap in
 * turn reads the currentMapData that the coroutine fills in. Dragging and snapping both move maps
 * only through MoveAndScale, so a map's scale and forward offset follow its x distance from
 * centerPoint. The selected map and unlock flags are kept in PlayerPrefs under keys built from
 * CURRENT_MAP and MAP_NUMBER, the same keys MapInfomation.IsUnlocked reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace QuasaBex {
	public class MapController : MonoBehaviour {
		/// <summary>
		/// Set in Awake, so the most recently awoken controller is the one other code reaches.
		/// </summary>
		public static MapController Instance;

		/// <summary>
		/// PlayerPrefs key holding the Number() of the selected map; read with the default 0 when
		/// unset.
		/// </summary>
		public const string CURRENT_MAP = "CURRENT_MAP";
		/// <summary>
		/// Prefix for per-map unlock keys: the map number is appended, so map 2 uses "MAP_NUMBER2",
		/// and a value above 0 means unlocked.
		/// </summary>
		public const string MAP_NUMBER = "MAP_NUMBER";

		/// <summary>
		/// Prefabs in carousel order; a prefab's array index is also the slot offset used by
		/// CreateAndArrangeMaps.
		/// </summary>
		public GameObject [] maps;
		public Vector3 centerPoint;

		[Header ("UI Stuff")]
		public GameObject parentMap;
		public GameObject mapChooseButton;
		public Text uiMapName;
		public Text uiOptionText;
		public Text pointText;
		public Text previousText;
		public Text getCoinText;

		// gesture and rotation variables
		private GameObject currentMap;
		/// <summary>
		/// Pointer position at the start of the current drag segment; it is reset to endPos after
		/// each applied move.
		/// </summary>
		private Vector3 startPos,
		endPos;

		private float startTime,
		endTime;

		/// <summary>
		/// Set only once a drag passes the swipe thresholds, so a plain tap never triggers a snap
		/// on release.
		/// </summary>
		private bool hasMoved;
		private Coroutine snapRoutine;   // the running snap, stopped when a new swipe snaps again

		// 변수: character 씬 제어
		[HideInInspector] public bool openedMapList;
		/// <summary>
		/// Set by ChooseMap when an unlocked map is chosen.
		/// </summary>
		[HideInInspector] public bool isMapChange;

		[Header ("맵 활성화 (테스트)")]
		public bool enableMap2;
		public bool enableMap3;

		public Color unlockColor;
		public Color lockColor;
		public Color selectColor;

		/// <summary>
		/// Filled by the scroller coroutine each frame from currentMap; ChooseMap depends on it
		/// being set.
		/// </summary>
		MapInfomation currentMapData;

		[Header ("Scroller config")]
		public float minScale = 1;
		public float maxScale = 1.5f;
		public float characterSpace = 3;
		public float moveForwardAmount = 2f;
		public float swipeThresholdX = 5;
		public float swipeThresholdY = 50;
		public float rotateSpeed = 30;
		public float snapTime = 0.3f;
		public float resetRotateSpeed = 180;
		[Range(0.1f, 1.0f)] public float scrollSpeedFactor = 0.25f;
		public Vector3 originalScale = Vector3.one;
		public Vector3 originalRotation = Vector3.zero;

		// List to store arranged Maps in the scene
		List<GameObject> listMap = new List<GameObject>();

		private void Awake() {
			// EnableMap runs here so its unlock flags are written before any map is checked.
			Instance = this;
			EnableMap();
		}

		private void OnEnable() {
			// ChooseMap runs when UIController raises its ChooseMap event, and only while this
			// component is enabled.
			UIController.ChooseMap += ChooseMap;
		}

		private void OnDisable() {
			UIController.ChooseMap -= ChooseMap;
		}

		// 맵 테스트 활성화
		public void EnableMap() {
			if (enableMap2) {
				// Writes "MAP_NUMBER1", the same key form IsUnlocked reads, so this map counts as
				// bought.
				PlayerPrefs.SetInt (MAP_NUMBER + 1, 1);
				Debug.LogError ("맵2 가 활성화되었습니다 (출시 전 확인해주세요)");
			}

			if (enableMap3) {
				PlayerPrefs.SetInt (MAP_NUMBER + 2, 1);
				Debug.LogError ("맵3 가 활성화되었습니다 (출시 전 확인해주세요)");
			}
		}

		public void OnMapListScroller() {
			openedMapList = true;
			// The coroutine loops until OffMapListScroller clears openedMapList; calling this
			// twice starts two loops.
			StartCoroutine (CRMapScroller ());
		}

		public void OffMapListScroller() {
			openedMapList = false;
		}

		public void CreateAndArrangeMaps() {
			listMap.Clear ();
			// Removes the previous carousel's instances so that repeated calls do not stack
			// copies.
			foreach (Transform child in parentMap.transform) { Destroy (child.gameObject); }

			int currentMapIndex = PlayerPrefs.GetInt (CURRENT_MAP);
			// Keeps a stored index outside the array's range from breaking the listMap lookup
			// below.
			currentMapIndex = Mathf.Clamp (currentMapIndex, 0, maps.Length - 1);

			for (int i = 0; i < maps.Length; i++) {
				// Offset from the saved map. With currentMapIndex 1 and characterSpace 3, map 0 sits at
				// x-3, map 1 at center and map 2 at x+3.
				int delta = i - currentMapIndex;
				GameObject map = Instantiate (maps [i], centerPoint, Quaternion.Euler (originalRotation.x, originalRotation.y, originalRotation.z));
				listMap.Add (map);
				map.transform.localScale = originalScale;
				map.transform.position = centerPoint + new Vector3 (delta * characterSpace, 0, 0);
				map.transform.SetParent (parentMap.transform);
			}

			// The saved map gets the state MoveAndScale gives a map at distance 0: maxScale and
			// pushed forward by moveForwardAmount. The others keep originalScale until the first
			// move.
			currentMap = listMap [currentMapIndex];
			currentMap.transform.localScale = maxScale * originalScale;
			currentMap.transform.position += moveForwardAmount * Vector3.forward;
		}

		/// <summary>
		/// Moves a map, then sets its scale and z from its new x distance to centerPoint. Only maps
		/// within half a spacing of the center grow and come forward.
		/// </summary>
		void MoveAndScale(Transform tf, Vector3 moveVector) {
			tf.position += moveVector;
			float distanceToCenter = Mathf.Abs (tf.position.x - centerPoint.x);
			if (distanceToCenter < characterSpace / 2) {
				// With characterSpace 3 the cutoff is 1.5; a distance of 0.75 gives 0.5, so scale
				// lerps to 1.25 (min 1, max 1.5) and z to center + 1 (moveForwardAmount 2).
				float normalizedDistance = 1 - (distanceToCenter / (characterSpace / 2));
				float scale = Mathf.Lerp (minScale, maxScale, normalizedDistance);
				tf.localScale = scale * originalScale;
				float deltaZ = Mathf.Lerp (0, moveForwardAmount, normalizedDistance);
				Vector3 pos = tf.position;
				pos.z = centerPoint.z + deltaZ;
				tf.position = pos;
			}
			else {
				// Maps outside the cutoff are reset to minScale and to the center's z.
				tf.localScale = minScale * originalScale;
				Vector3 pos = tf.position;
				pos.z = centerPoint.z;
				tf.position = pos;
			}
		}

		/// <summary>
		/// Polls the mouse once per frame while the list is open. It applies drag moves, starts a
		/// snap on release, then redraws the UI for currentMap.
		/// </summary>
		IEnumerator CRMapScroller() {
			while (openedMapList) {
				// first touch
				if (Input.GetMouseButtonDown (0)) {
					startPos = Input.mousePosition;
					startTime = Time.time;
					hasMoved = false;
				} else if (Input.GetMouseButton (0)) {
					endPos = Input.mousePosition;
					endTime = Time.time;

					float deltaX = Mathf.Abs (startPos.x - endPos.x);
					float deltaY = Mathf.Abs (startPos.y - endPos.y);

					// The move counts as a horizontal swipe only when x travel reaches
					// swipeThresholdX and y travel stays within swipeThresholdY.
					if (deltaX >= swipeThresholdX && deltaY <= swipeThresholdY) {
						hasMoved = true;
						// Drag speed in pixels per second over this segment. A 20 px move in 0.1 s
						// gives 200, and 200/10 * 0.25 * 0.016 s moves the maps by 0.08 units.
						float speed = deltaX / (endTime - startTime);
						// Dragging right (end x greater than start x) moves the maps right, so the
						// row follows the pointer.
						Vector3 direction = startPos.x - endPos.x < 0 ? Vector3.right : Vector3.left;
						Vector3 moveVector = direction * (speed / 10) * scrollSpeedFactor * Time.deltaTime;
						for (int i = 0; i < listMap.Count; i++) {
							MoveAndScale (listMap [i].transform, moveVector);
						}
						// Restarts the segment so the next frame measures only new movement, not
						// the whole drag.
						startPos = endPos;
						startTime = endTime;
					}
				}

				// Snapping needs a swipe first, so a tap never shifts the row.
				if (Input.GetMouseButtonUp (0) && hasMoved) {
					currentMap = FindMapNearestToCenter ();
					// Signed x distance that brings the nearest map exactly onto centerPoint.
					float deltaX = centerPoint.x - currentMap.transform.position.x;
					// Stops an earlier snap so that two snaps never move the row at once.
					if (snapRoutine != null) StopCoroutine (snapRoutine);
					snapRoutine = StartCoroutine (SnapAndRotate (deltaX));
				}
				
				// This runs on every frame, even with no input, so the labels and colors always
				// match currentMap.
				currentMapData = currentMap.GetComponent<MapInfomation>();
				LanguageController.Instance.TextByLanguage(uiMapName, currentMapData.Name());
				getCoinText.text = currentMapData.GetMapCoinAmount().ToString();
				
				if (!currentMapData.IsUnlocked()) {
					mapChooseButton.transform.Find("Check").gameObject.SetActive(false);
					mapChooseButton.transform.Find("Lock").gameObject.SetActive(true);
					pointText.gameObject.SetActive(true);
					previousText.gameObject.SetActive(true);
					uiOptionText.gameObject.SetActive(false);
					
					// 현재 맵의 기본 정보 textPonit, textprevious 표기
					pointText.text = currentMapData.Point().ToString() + " Point";
					LanguageController.Instance.TextByLanguage(previousText, currentMapData.PreviousPassPlaneText());
					
					// The button is shown locked if either purchase condition fails: not enough
					// points, or the stored score under PreviousPass() is below
					// PreviousPassPlane().
					if (PointManager.Instance.Points < currentMapData.Point() || currentMapData.PreviousPassPlane() > PlayerPrefs.GetInt(currentMapData.PreviousPass())) {
						mapChooseButton.GetComponent<Image>().color = lockColor;
						mapChooseButton.transform.Find("Lock").gameObject.GetComponent<Image>().color = lockColor;
					}
					else {
						mapChooseButton.GetComponent<Image>().color = unlockColor;
						mapChooseButton.transform.Find("Lock").gameObject.GetComponent<Image>().color = unlockColor;
					}

					// The requirement text and the point text are each colored only by their own
					// condition.
					if (currentMapData.PreviousPassPlane() > PlayerPrefs.GetInt(currentMapData.PreviousPass())) {
						previousText.color = lockColor;
					}
					else {
						previousText.color = unlockColor;
					}

					if (PointManager.Instance.Points < currentMapData.Point()) {
						pointText.color = lockColor;
					}
					else {
						pointText.color = unlockColor;
					}

					LanguageController.Instance.TextByLanguage(uiOptionText, currentMapData.Point() + " Point");
				}
				else {
					mapChooseButton.transform.Find("Check").gameObject.SetActive(true);
					mapChooseButton.transform.Find("Lock").gameObject.SetActive(false);
					pointText.gameObject.SetActive(false);
					previousText.gameObject.SetActive(false);
					uiOptionText.gameObject.SetActive(true);
					uiMapName.color = unlockColor;
					uiOptionText.color = unlockColor;

					// The check shows selectColor only for the map already saved as CURRENT_MAP.
					if (PlayerPrefs.GetInt(CURRENT_MAP) == currentMapData.Number()) {
						mapChooseButton.GetComponent<Image>().color = selectColor;
						mapChooseButton.transform.Find("Check").gameObject.GetComponent<Image>().color = selectColor;
					}
					else {
						mapChooseButton.GetComponent<Image>().color = unlockColor;
						mapChooseButton.transform.Find("Check").gameObject.GetComponent<Image>().color = unlockColor;
					}
					
					if(currentMapData.enableChoose()) {
						// 캐릭터 선택 가능
						 LanguageController.Instance.TextByLanguage(uiOptionText, LanguageController.Instance.allTypeChooseCharMap());
					} else {
						// 무작위 캐릭터로 플레이
						LanguageController.Instance.TextByLanguage(uiOptionText, LanguageController.Instance.allTypeRandomCharMap());
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Linear scan over listMap by absolute x distance, where -1 marks "nothing picked yet". On
		/// ties the earlier map wins, and an empty list returns null.
		/// </summary>
		GameObject FindMapNearestToCenter() {
			float minDistance = -1;
			GameObject selectedMap = null;
			for (int i = 0; i < listMap.Count; i++) {
				float distanceToCenter = Mathf.Abs (listMap [i].transform.position.x - centerPoint.x);
				if (distanceToCenter < minDistance || minDistance < 0) {
					minDistance = distanceToCenter;
					selectedMap = listMap [i];
				}
			}
			return selectedMap;
		}

		/// <summary>
		/// Moves every map by snapDistance in total over roughly snapTime seconds. With a distance
		/// of 0 the loop never runs.
		/// </summary>
		IEnumerator SnapAndRotate(float snapDistance) {
			float snapDistanceAbs = Mathf.Abs (snapDistance);
			float snapSpeed = snapDistanceAbs / snapTime;

			// Either +1 or -1, giving the direction of the snap.
			float sign = snapDistance / snapDistanceAbs;

			float movedDistance = 0;

			while (Mathf.Abs (movedDistance) < snapDistanceAbs) {
				float delta = sign * snapSpeed * Time.deltaTime;
				float remainedDistance = Mathf.Abs (snapDistanceAbs - Mathf.Abs (movedDistance));
				// Clamping the last step to the remaining distance makes the total move equal
				// snapDistance exactly.
				delta = Mathf.Clamp (delta, -remainedDistance, remainedDistance);
				Vector3 moveVector = new Vector3 (delta, 0, 0);
				for (int i = 0; i < listMap.Count; i++) {
					MoveAndScale (listMap [i].transform, moveVector);
				}
				movedDistance += delta;
				yield return null;
			}
		}

		// 버튼 매서드
		public void ChooseMap() {
			// 현재 맵 일 경우 리턴
			if (PlayerPrefs.GetInt (CURRENT_MAP) == currentMapData.Number()) {
				// Choosing the map already selected changes nothing.
				return;
			}

			if (currentMapData.IsUnlocked()) {
				// Selection continues below the else block: it plays a sound, saves CURRENT_MAP
				// and sets GameManager's map.
				isMapChange = true;
			}
			else {
				// 잠겨있을 때 (이전 단계의 맵을 구매하지 못할 때)
				if (PlayerPrefs.GetInt (currentMapData.PreviousPass()) < currentMapData.PreviousPassPlane()) {
					// [구매하지 못했을 때]
					Debug.Log ("맵 구매 조건을 충족시키지 못합니다");
					return;
				}
				else {
					if (PointManager.Instance.Points < currentMapData.Point()) {
						// 포인트가 부족할 때
						Debug.Log ("포인트가 모자랍니다");
						return;
					}
					else {
						// 구매 성공
						PointManager.Instance.RemovePoint (currentMapData.Point());
						// Marks the map as bought and unlocked. The return below means a purchase
						// does not select it; choosing it again selects it.
						PlayerPrefs.SetInt (MAP_NUMBER + currentMapData.Number(), 1);
					}
				}
				return;
			}

			// 잠겨있지 않을 때 (실행 됨)
			SoundManager.Instance.PlaySound (SoundManager.Instance.button, true, 1f);

			// 정지씬에 Map 에 맞춰서 Map 이미지를 수정하고 "정지 씬" 으로 넘어감
			PlayerPrefs.SetInt (CURRENT_MAP, currentMapData.Number());

			// Map numbers other than 0, 1 and 2 leave GameManager.Instance.map unchanged.
			switch (currentMapData.Number()) {
				case 0: GameManager.Instance.map = Map.Normal; break;
				case 1: GameManager.Instance.map = Map.Zigzag; break;
				case 2: GameManager.Instance.map = Map.FourColor; break;
			}
		}
	}
}
