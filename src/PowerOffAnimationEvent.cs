/*
 * Turns its own GameObject off when something invokes DisableThisObject by name.
 */
using UnityEngine;

public class PowerOffAnimationEvent : MonoBehaviour {

	void DisableThisObject () {
		gameObject.SetActive(false);
	}
}
