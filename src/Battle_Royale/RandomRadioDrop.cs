namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class RandomRadioDrop : RadioDrop {
    [SerializeField]
    ParticleSystem smoke;

    public override int PreSpawn { get { return 3; } }

    protected override void OnPhotonSpawn() {
        base.OnPhotonSpawn();

        smoke.Stop();
    }

    protected override void Update() {
        base.Update();

        if(dropping < 0) {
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
