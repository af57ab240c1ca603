/*
 * Makes the object flash and spin: one coroutine steps its material color through colors every 0.4
 * seconds in a loop, and another turns it about the world up axis at 45 degrees per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureGold : MonoBehaviour
{
    public Color[] colors;
    Material material;

    void Start()
    {
        material = GetComponent<Renderer>().material;
        StartCoroutine(ChangeColor());
        StartCoroutine(ChangeRotation());
    }

    IEnumerator ChangeColor()
    {
        // With no colors, only the spin runs.
        if (colors.Length == 0) yield break;
        while (true)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                material.SetColor("_Color", colors[i]);
                yield return new WaitForSeconds(0.4f);
            }
        }
    }

    IEnumerator ChangeRotation()
    {
        while (true)
        {
            transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * 45f);
            yield return null;
        }
    }
}
