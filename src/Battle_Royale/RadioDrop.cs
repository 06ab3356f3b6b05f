/*
 * Drops a networked object under a parachute. NetRadioDrop sends a buffered RPC to all clients via
 * the server, so players who join later also receive it. Each client places the object
 * radioDropHeight above the target and moves it down at radioDropSpeed for as long as that height
 * takes. Spawning and despawning hide the parachute and stop any descent.
 */
namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class RadioDrop : BaseDrop {
    [SerializeField]
    GameObject parachute;

    protected float dropping = -1;

    protected override void OnPhotonDespawn() {
        base.OnPhotonDespawn();

        parachute.gameObject.SetActive(false);
        dropping = -1;
    }

    protected override void OnPhotonSpawn() {
        base.OnPhotonSpawn();

        parachute.gameObject.SetActive(false);
        dropping = -1;
    }

    public void NetRadioDrop(Vector3 dropPos) {
        photonView.RPC("RpcRadioDrop", PhotonTargets.AllBufferedViaServer, dropPos);
    }

    [PunRPC]
    public void RpcRadioDrop(Vector3 dropPos) {
        parachute.gameObject.SetActive(true);
        transform.position = dropPos + Vector3.up * Boot.Starter.radioDropHeight;
        // dropping holds the remaining fall time, and a negative value means not falling; e.g.
        // height 100 and speed 10 give 10 time units.
        dropping = Boot.Starter.radioDropHeight / Boot.Starter.radioDropSpeed;
    }

    protected virtual void Update() {
        if(dropping < 0) return;

        transform.Translate(0, -Boot.Starter.radioDropSpeed * Time.deltaTime, 0);
        dropping -= Time.deltaTime;
        // The parachute is hidden on the frame the timer crosses below zero, which ends the
        // descent.
        if(dropping < 0) {
            parachute.gameObject.SetActive(false);
        }
    }

}
}
