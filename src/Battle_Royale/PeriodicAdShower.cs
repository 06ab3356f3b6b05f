/*
 * Counts calls to CheckShow in the persisted AdShows setting. Once the count reaches period and a
 * forced ad is ready, it shows that ad. The count goes back to zero when the ad's completion
 * callback runs. Calls made before the 30-unit Boot.WaitTime callback fires are ignored.
 */
namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class PeriodicAdShower : BaseObj {
    [SerializeField]
    int period = 1;

    SettingVar adShows;
    bool isInited = false;


    protected override void OnSpawn() {
        Boot.WaitTime(30, () => {
            isInited = true;
        });

        adShows = Settings.Inst.AdShows;
    }


    public void CheckShow(string placement) {
        if(!isInited) return;

        adShows.SetInt(adShows.Int + 1);

        if(adShows.Int >= period && Boot.AdsManager.IsForceReady()) {
            Boot.AdsManager.ShowForce(placement, () => {
                adShows.SetInt(0);
            });
        }
    }

}
}
