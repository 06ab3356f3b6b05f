/*
 * Declares a BaseDrop subtype that adds no members of its own.
 */
namespace Battle_Royale {
using UnityEngine;
using Photon;


public class PlayerDrop : BaseDrop {
}
}
