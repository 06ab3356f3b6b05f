/*
 * Serializable pairing of a BodyPartType with a float damageCoefficient, so the pair can be edited
 * in Unity's inspector.
 */
using System;
using Assets.Battle_Royale.Scripts.Player;

namespace Assets.Battle_Royale.Scripts.GameData
{
    [Serializable]
    public class BodyPartDamageCoefficient
    {
        public BodyPartType bodyPart;
        public float damageCoefficient;
    }
}
