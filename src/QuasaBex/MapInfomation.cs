/*
 * Describes one map in the carousel. Each query branches on the map's type and reads that type's
 * settings from GameManager or LanguageController. MapController reads these values to label the
 * carousel and to decide whether a map can be bought or chosen. Unlock state combines the per-type
 * free flag with the PlayerPrefs key formed from MapController.MAP_NUMBER and Number(). Name and
 * PreviousPassPlaneText support only Korean and English.
 */
using UnityEngine;

namespace QuasaBex {
	public class MapInfomation : MonoBehaviour {
		public enum Type { 
			Normal, Zigzag, FourColor
		}

		/// <summary>
		/// Chosen per prefab; every method below branches on it.
		/// </summary>
		public Type type;

		public string Name() {
			// Any language other than Korean or English falls through to the error string below.
			if (LanguageController.Instance.langs == Languages.Korean) {
				if (this.type == Type.Normal) { return LanguageController.Instance.mapName.normal.Korean; }
				else if (this.type == Type.Zigzag) { return LanguageController.Instance.mapName.zigzag.Korean; }
				else if (this.type == Type.FourColor) { return LanguageController.Instance.mapName.fourColor.Korean; }
			} else if (LanguageController.Instance.langs == Languages.English) {
				if (this.type == Type.Normal) { return LanguageController.Instance.mapName.normal.English; }
				else if (this.type == Type.Zigzag) { return LanguageController.Instance.mapName.zigzag.English; }
				else if (this.type == Type.FourColor) { return LanguageController.Instance.mapName.fourColor.English; }
			}
			
			return "Language Error (MapInfomation Script)";
		}

		public int Number() {
			// The number comes from GameManager settings, not from the enum order, and it is what
			// the PlayerPrefs keys are built from.
			if (this.type == Type.Normal) { return GameManager.Instance.normal.mapNumber; }
			else if (this.type == Type.Zigzag) { return GameManager.Instance.zigzag.mapNumber; }
			else if (this.type == Type.FourColor) { return GameManager.Instance.fourColor.mapNumber; }
			else {return GameManager.Instance.normal.mapNumber; }
		}

		public bool enableChoose() {
			if (this.type == Type.Normal) { return GameManager.Instance.normal.chooseCharacter; }
			else if (this.type == Type.Zigzag) { return GameManager.Instance.zigzag.chooseCharacter; }
			else if (this.type == Type.FourColor) { return GameManager.Instance.fourColor.chooseCharacter; }
			else {return false; }
		}

		public bool IsUnlocked() {
			// A map counts as unlocked if it is free, or if its "MAP_NUMBER" + Number() key holds
			// a value above 0, as written by a purchase in ChooseMap.
			if (isFree() || PlayerPrefs.GetInt(MapController.MAP_NUMBER + Number()) > 0) {
				return true;
			} 

			return false;
		}

		private bool isFree() {
			if (this.type == Type.Normal) { return GameManager.Instance.normal.isFree; }
			else if (this.type == Type.Zigzag) { return GameManager.Instance.zigzag.isFree; }
			else if (this.type == Type.FourColor) { return GameManager.Instance.fourColor.isFree; }
			else {return false; }
		}

		// 맵의 구매비용
		public int Point() {
			// The Normal price is fixed at 0 here and does not come from GameManager.
			if (this.type == Type.Normal) { return 0; }
			else if (this.type == Type.Zigzag) { return GameManager.Instance.zigzag.point; }
			else if (this.type == Type.FourColor) { return GameManager.Instance.fourColor.point; }
			else {return 5000; }
		}

		public string PreviousPass() {
			// Returns a PlayerPrefs key, not a score. MapController compares the int stored under
			// it with PreviousPassPlane().
			if (this.type == Type.Normal) { return ScoreManager.NORMAL_HIGHSCORE; }
			else if (this.type == Type.Zigzag) { return GameManager.Instance.zigzag.previousPass.previousMapPlayerPrefab(); }
			else if (this.type == Type.FourColor) { return GameManager.Instance.fourColor.previousPass.previousMapPlayerPrefab(); }
			else {return ScoreManager.NORMAL_HIGHSCORE; }
		}

		public string PreviousPassMapName() {
			if (this.type == Type.Normal) { return ScoreManager.NORMAL_HIGHSCORE; }
			else if (this.type == Type.Zigzag) { return GameManager.Instance.zigzag.previousPass.previousMapName(); }
			else if (this.type == Type.FourColor) { return GameManager.Instance.fourColor.previousPass.previousMapName(); }
			else {return ScoreManager.NORMAL_HIGHSCORE; }
		}

		public int PreviousPassPlane() {
			// With 0 for Normal, the stored-score check always passes, since PlayerPrefs.GetInt
			// returns 0 for a missing key.
			if (this.type == Type.Normal) { return 0; }
			else if (this.type == Type.Zigzag) { return GameManager.Instance.zigzag.previousPass.passPalne; }
			else if (this.type == Type.FourColor) { return GameManager.Instance.fourColor.previousPass.passPalne; }
			else {return 0; }
		}
		
		public int GetMapCoinAmount() {
			// Coin amount shown in getCoinText while this map is current.
			if (this.type == Type.Normal) { return GameManager.Instance.normal.coin; }
			else if (this.type == Type.Zigzag) { return GameManager.Instance.zigzag.coin; }
			else if (this.type == Type.FourColor) { return GameManager.Instance.fourColor.coin; }
			else {return 0; }
		}

		public string PreviousPassPlaneText() {
			// The requirement line is previous map name + localized minimum phrase + required
			// number. It is empty for Normal or for an unsupported language.
			if (this.type == Type.Normal) { return string.Empty; }
			else if (this.type == Type.Zigzag) {
				if (LanguageController.Instance.langs == Languages.Korean) {
					return PreviousPassMapName() + LanguageController.Instance.previousMinimum.Korean + PreviousPassPlane();
				} else if (LanguageController.Instance.langs == Languages.English) {
					return PreviousPassMapName() + LanguageController.Instance.previousMinimum.English + PreviousPassPlane();
				}
			}
			else if (this.type == Type.FourColor) { 
				if (LanguageController.Instance.langs == Languages.Korean) {
					return PreviousPassMapName() + LanguageController.Instance.previousMinimum.Korean + PreviousPassPlane();
				} else if (LanguageController.Instance.langs == Languages.English) {
					return PreviousPassMapName() + LanguageController.Instance.previousMinimum.English + PreviousPassPlane();
				}
			}

			// Reached by Zigzag and FourColor too when the language is neither Korean nor English.
			return string.Empty;
		}
	}
}
