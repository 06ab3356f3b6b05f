/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public class PlayerSpawn : MonoBehaviour {
}
}
