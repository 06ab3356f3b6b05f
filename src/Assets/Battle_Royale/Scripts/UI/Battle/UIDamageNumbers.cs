/*
 * Spawns one UIDamageNumber under this object for each damage value shown.
 */
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.UI.Battle
{
    public class UIDamageNumbers : BaseObj
    {
        public void ShowDamage(Vector3 position, int damage, DamageNumberType type)
        {
            Boot.Spawn<UIDamageNumber>(transform).Show(position, damage, type);
        }
    }
}
