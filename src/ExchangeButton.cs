/*
 * Tags the parent plane as holding an exchange button, removes the button when an object named
 * Parent Player enters its trigger, and drops it once it loses the ground below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeButton : MonoBehaviour
{
    private const string obstacle = "EXCHANGE BUTTON";
    public static readonly string PLAYTYPE_KEY = "QUASABEX_PLAY_TYPE";

    public bool SinglePlay()
    {
        // True only when the play-type preference is exactly SINGLEPLAY.
        if (PlayerPrefs.GetString(PLAYTYPE_KEY) == "SINGLEPLAY")
            return true;
        return false;
    }

    void Start()
    {
        StartCoroutine(ParentPlaneSetting());
    }

    IEnumerator ParentPlaneSetting() //null 되어서 못가져오는경우가 있어서 강제 코루틴 실행
    {
        while (gameObject.transform.parent == null)
        {
            yield return null;
        }

        var parentPlane = gameObject.transform.parent.gameObject.GetComponent<PlaneController>();
        parentPlane.onPlane = obstacle;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Equals("Parent Player"))
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        Ray ray = new Ray(transform.position, Vector3.down);
        RaycastHit hit;

        // With no collider within 3 units below, physics takes over: the object falls at 5 units
        // per second and is destroyed one second later.
        if (Physics.Raycast(ray, out hit, 3.0f) == false)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().velocity = Vector3.down * 5.0f;
            Destroy(gameObject, 1.0f);
        }
    }
}
