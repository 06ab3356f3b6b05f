/*
 * Exposes one shared NullTransform instance through the static Transform field.
 */
namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class NullTransform : Transform {
    public static Transform Transform = new NullTransform();
}
}
