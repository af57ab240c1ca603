/*
 * Hides the opponent's player model while something tagged Player or Obstacle overlaps this
 * trigger, swapping in the transparent material and turning shadows off. When the overlap ends, it
 * restores the original material and two-sided shadows.
 */
using UnityEngine;

public class NetworkPlayerCollider : Photon.PunBehaviour {
    public GameObject networkPlayer;
    public Material transparencyMaterial;
    public Material originalMaterial;

    private void OnTriggerEnter(Collider other) {
        if (other.tag.Equals("Player") || other.tag.Equals("Obstacle")) {
            // Only the copy owned by the other client is changed; the local player's own model is
            // never touched here.
            if (!photonView.isMine) {
                //상대보기 투명하게
                networkPlayer.GetComponent<MeshRenderer>().sharedMaterial = transparencyMaterial;
                networkPlayer.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.tag.Equals("Player") || other.tag.Equals("Obstacle")) {
            if (!photonView.isMine) {
                //원래대로 돌아옴
                networkPlayer.GetComponent<MeshRenderer>().sharedMaterial = originalMaterial;
                networkPlayer.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
            }
        }
    }
}
