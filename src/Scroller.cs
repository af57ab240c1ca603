/*
 * Raises the object at a random speed until its local y reaches yPosition, then bobs it forever
 * between yPosition and yPosition + distance at a fixed speed.
 */
using UnityEngine;
using System.Collections;

public class Scroller : MonoBehaviour {
    public float distance;
    public float speed;
    public float yPosition;
    private bool arrive;

	void Start () {
	}

    /// <summary>
    /// Each enable starts a new loop. Disabling the object or this component stops its coroutines, so
    /// two loops never run together.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(CRScroller());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
    private IEnumerator CRScroller()
    {
        // If the object already starts at or above yPosition, this rise is skipped. Each frame
        // draws a new speed between 2 and 6 units per second.
        while (transform.localPosition.y < yPosition)
        {
            float randomSpeed = Random.Range(2.0f, 6.0f);
            transform.Translate(0, Time.deltaTime * randomSpeed, 0);
            yield return null;
        }

        while (true)
        {
            // arrive means the top was reached and the object is moving down. The flag flips only
            // on the frame after a bound is passed, so it can overshoot by one step.
            if(arrive)
            {
                if (transform.localPosition.y > yPosition)
                {
                    transform.Translate(0, Time.deltaTime * (-1 * speed), 0);
                }
                else
                {
                    arrive = false;
                }
            }
            else
            {
                if (transform.localPosition.y < yPosition + distance)
                {
                    transform.Translate(0, Time.deltaTime * speed, 0);
                }
                else
                {
                    arrive = true;
                }
            }
            yield return null;

        }
    }
}
