/*
 * Extends RadioDrop by playing a smoke effect once a descent has ended. dropped records that a
 * fall was seen, so an object that never fell stays without smoke.
 */
namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class RandomRadioDrop : RadioDrop {
    [SerializeField]
    ParticleSystem smoke;

    bool dropped;

    public override int PreSpawn { get { return 3; } }

    protected override void OnPhotonSpawn() {
        base.OnPhotonSpawn();

        dropped = false;
        smoke.Stop();
    }

    protected override void Update() {
        // The flag is set before base.Update, so the frame on which the timer runs out still
        // counts as having dropped.
        if(dropping >= 0) dropped = true;
        base.Update();

        if(dropped && dropping < 0) {
            StartSmoke();
        }
    }

    void StartSmoke() {
        if(smoke == null) return;
        if(smoke.isPlaying) return;

        smoke.Play();
    }

}
}
