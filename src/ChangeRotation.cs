using UnityEngine;

public class ChangeRotation : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Turns 45 degrees per second around world up through its own position, a full turn every
        // 8 seconds.
        this.transform.RotateAround(this.transform.position, Vector3.up, 45 * Time.deltaTime);
    }
}
