/*
 * Keeps per-plane state for a track tile and links it to the player in single play, or to the
 * network game manager otherwise, chosen by the play type saved in PlayerPrefs. OnEnable
 * subscribes FourColorPlaneChanger to the four-color event of whichever side is active, and
 * OnDisable removes it. In single play, Start finds the player controller, and collisions on the
 * plane named "First Plane" set and clear its onFirstPlane flag; in network play a player-tagged
 * trigger on that plane notifies NetworkGameManager. SetPauseActive lets the pause menu hide every
 * plane but the player's current one.
 */
using UnityEngine;
using QuasaBex;

public class PlaneController : MonoBehaviour
{
    /// <summary>
    /// Play type key; only the exact value "SINGLEPLAY" counts as single play, and a missing key
    /// counts as network play.
    /// </summary>
    public static readonly string PLAYTYPE_KEY = "QUASABEX_PLAY_TYPE";

    [HideInInspector] public bool isTheLastPlane;
    [HideInInspector] public string originalPlane;
    [HideInInspector] public string plane;
    [HideInInspector] public Vector3 direction = Vector3.right;
    [HideInInspector] public int planeNumber;
    [HideInInspector] public int chestLevel;
    [HideInInspector] public int backStepDistance;
    [HideInInspector] public bool passed;
    [HideInInspector] public string onPlane = "NONE";
    [HideInInspector] public Color planeColor;

    private PlayerController playerController;

    public bool SinglePlay()
    {
        if (PlayerPrefs.GetString(PLAYTYPE_KEY) == "SINGLEPLAY")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void OnEnable()
    {
        // Captured in OnEnable, which runs before Start, so on the first enable planeColor holds
        // the color from before Start grays the first plane.
        planeColor = gameObject.GetComponent<MeshRenderer>().material.color;

        if (SinglePlay())
        {
            PlayerController.FourColorButtonChangerEvent += FourColorPlaneChanger;
        }
        else
        {
            NetworkGameManager.FourColorButtonChangerEvent += FourColorPlaneChanger;
        }
    }

    private void OnDisable()
    {
        // Reads the play type again, so it must still match the value seen in OnEnable for the
        // handler to come off the event it was added to.
        if (SinglePlay())
        {
            PlayerController.FourColorButtonChangerEvent -= FourColorPlaneChanger;
        }
        else
        {
            NetworkGameManager.FourColorButtonChangerEvent -= FourColorPlaneChanger;
        }
    }

    private void Start()
    {
        if (SinglePlay())
        {
            if (gameObject.name == "First Plane")
            {
                gameObject.GetComponent<MeshRenderer>().material.color = Color.gray;
            }

            // Found by the path "Parent Player" then child "Player", and only in single play, so
            // SetPauseActive and the collision handlers rely on Start having run.
            playerController = GameObject.Find("Parent Player").transform.Find("Player").GetComponent<PlayerController>();
        }
        else
        {
            //NETWORK
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (SinglePlay())
        {

        }
        else
        {
            // Network play matches the player by tag on a trigger, while single play below matches
            // the colliding GameObject by name.
            if (gameObject.name == "First Plane" && other.gameObject.tag.Equals("Player"))
            {
                NetworkGameManager.Instance.OnFirstPlaneOtherPlayer();
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (SinglePlay())
        {
            if (gameObject.name == "First Plane" && collision.gameObject.name.Equals("Parent Player"))
            {
                playerController.onFirstPlane = true;
            }
        }
        else
        {

        }

    }

    private void OnCollisionExit(Collision collision)
    {
        if (SinglePlay())
        {
            if (gameObject.name == "First Plane" && collision.gameObject.name.Equals("Parent Player"))
            {
                playerController.onFirstPlane = false;
            }
        }
        else
        {

        }
    }

    public void SetPauseActive(bool active)
    {
        if (SinglePlay())
        {
            // The plane the player stands on is never toggled, so pausing hides the rest of the
            // track but keeps the current tile.
            if (planeNumber != playerController.currentPlaneIndex)
            {
                if (active)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
        else
        {

        }
    }

    public void FourColorPlaneChanger(int state)
    {
        // Always maps from originalPlane, never from the current plane, so states do not stack:
        // each of states 1 to 4 swaps one pair and leaves the other two as they are, and state 0
        // restores all four. For example, state 2 turns LeftPlane into RightSecondPlane and
        // RightSecondPlane into LeftPlane. An unknown state or originalPlane leaves plane
        // unchanged.
        switch (state)
        {
            case 0:
                if (originalPlane == "LeftPlane")
                {
                    plane = "LeftPlane";
                }
                else if (originalPlane == "RightPlane")
                {
                    plane = "RightPlane";
                }
                else if (originalPlane == "LeftSecondPlane")
                {
                    plane = "LeftSecondPlane";
                }
                else if (originalPlane == "RightSecondPlane")
                {
                    plane = "RightSecondPlane";
                }
                break;

            case 1:
                if (originalPlane == "LeftPlane")
                {
                    plane = "RightPlane";
                }
                else if (originalPlane == "RightPlane")
                {
                    plane = "LeftPlane";
                }
                else if (originalPlane == "LeftSecondPlane")
                {
                    plane = "LeftSecondPlane";
                }
                else if (originalPlane == "RightSecondPlane")
                {
                    plane = "RightSecondPlane";
                }
                break;

            case 2:
                if (originalPlane == "LeftPlane")
                {
                    plane = "RightSecondPlane";
                }
                else if (originalPlane == "RightPlane")
                {
                    plane = "RightPlane";
                }
                else if (originalPlane == "LeftSecondPlane")
                {
                    plane = "LeftSecondPlane";
                }
                else if (originalPlane == "RightSecondPlane")
                {
                    plane = "LeftPlane";
                }
                break;

            case 3:
                if (originalPlane == "LeftPlane")
                {
                    plane = "LeftPlane";
                }
                else if (originalPlane == "RightPlane")
                {
                    plane = "LeftSecondPlane";
                }
                else if (originalPlane == "LeftSecondPlane")
                {
                    plane = "RightPlane";
                }
                else if (originalPlane == "RightSecondPlane")
                {
                    plane = "RightSecondPlane";
                }
                break;

            case 4:
                if (originalPlane == "LeftPlane")
                {
                    plane = "LeftPlane";
                }
                else if (originalPlane == "RightPlane")
                {
                    plane = "RightPlane";
                }
                else if (originalPlane == "LeftSecondPlane")
                {
                    plane = "RightSecondPlane";
                }
                else if (originalPlane == "RightSecondPlane")
                {
                    plane = "LeftSecondPlane";
                }

                break;
        }
    }
}
