/*
 * In multiplayer, a particle object owned by another client moves itself on Awake under the
 * "Network Player" child of "Parent Network Player(Clone)". Objects this client owns, and other
 * play types, stay where they are.
 */
using UnityEngine;

namespace QuasaBex
{
    /// <summary>
    /// 캐릭터 파티클 합류
    /// </summary>
    public class NetworkCharacterParticle : Photon.PunBehaviour
    {
        private void Awake()
        {
            if (PlayerPrefs.GetString(GameManager.PLAYTYPE_KEY) == "MULTIPLAY")
            {
                if (!photonView.isMine)
                {
                    Transform particleParent = GameObject.Find("Parent Network Player(Clone)").transform.Find("Network Player");
                    this.transform.SetParent(particleParent);
                }
            }
        }
    }
}
