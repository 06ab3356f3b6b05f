/*
 * Chooses quality parameters. In the Game state it picks low, medium or high from the stored
 * quality setting; in any other state it uses high. It then divides the resolution captured at
 * spawn to set a new screen resolution and sets the main camera's far clip plane. OnUpdateQuality
 * listeners are notified only when the view distance or the divider changes.
 */
namespace Battle_Royale {
using System;
using Extensions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class QualityManager : BaseObj {
    public EventHandler OnUpdateQuality;

    Resolution _sourceResolution;

    [SerializeField]
    QualityParams LQ;
    [SerializeField]
    QualityParams MQ;
    [SerializeField]
    QualityParams HQ;

    public QualityParams currentQ;


    protected override void OnSpawn() {
        // The source resolution is captured once, so each division starts from it rather than from
        // an already reduced size.
        _sourceResolution = Screen.currentResolution;

        UpdateQuality();
    }

    public void UpdateQuality() {
        QualityParams qP;
        if(Boot.UIRoot.GetMainState == UIRoot.MainState.Game) {
            var tempQ = Settings.Inst.Quality.Int;

            // Quality 2 picks HQ and 1 picks MQ; any other value, including 0 or unparsable text,
            // picks LQ.
            qP = (tempQ == 2)? HQ : (tempQ == 1)? MQ : LQ;
        } else {
            qP = HQ;
        }

        if(qP.ViewDistance == currentQ.ViewDistance && qP.ResolutionDivider == currentQ.ResolutionDivider) return;

        currentQ = qP;

        // Example: a 1920x1080 source with divider 2 gives 960x540 fullscreen; integer division
        // drops any remainder.
        Screen.SetResolution(_sourceResolution.width / currentQ.ResolutionDivider, _sourceResolution.height / currentQ.ResolutionDivider, true);

        Boot.CamMain.Cam.farClipPlane = currentQ.ViewDistance;


        OnUpdateQuality.SafeRaise(this, EventArgs.Empty);
    }

}
}
