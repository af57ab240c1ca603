/*
 * Tags the parent plane as holding a free chest once a parent exists, rotates the chest steadily
 * and lets it fall away when nothing is beneath it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeChest : MonoBehaviour
{
    private const string freeChest = "FREE CHEST";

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
        parentPlane.onPlane = freeChest;
    }

    private void Update()
    {
        Ray ray = new Ray(transform.position, Vector3.down);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 3.0f) == false)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().velocity = Vector3.down * 5.0f;
            Destroy(gameObject, 1.0f);
        }
        // Scaling by Time.deltaTime keeps the spin at 90 degrees per second whatever the frame
        // rate, so one full turn takes four seconds.
        transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * 90.0f);
    }
}
