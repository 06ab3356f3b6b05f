/*
 * Animator parameter ids, computed once when the class is first used. Animator.StringToHash turns
 * a parameter name into the int that Animator's Set and Get calls accept. Callers pass these
 * fields instead of strings, so no hashing happens on each call. Each string must match a
 * parameter in the animator controller exactly, including case and suffix, because only the hash
 * is compared.
 */
using UnityEngine;

namespace Battle_Royale
{
    public static class AnimHash
    {
        public static readonly int Shoot_t = Animator.StringToHash("Shoot_t");
        public static readonly int Speed_f = Animator.StringToHash("Speed_f");
        public static readonly int Jump_b = Animator.StringToHash("Jump_b");
        public static readonly int Crouch_b = Animator.StringToHash("Crouch_b");
        public static readonly int Grounded = Animator.StringToHash("Grounded");
        public static readonly int WeaponType_int = Animator.StringToHash("WeaponType_int");
        public static readonly int MeleeType_int = Animator.StringToHash("MeleeType_int");
        public static readonly int Shoot_b = Animator.StringToHash("Shoot_b");
        public static readonly int FullAuto_b = Animator.StringToHash("FullAuto_b");
        public static readonly int Reload_b = Animator.StringToHash("Reload_b");
        public static readonly int Death_b = Animator.StringToHash("Death_b");
        public static readonly int DeathType_int = Animator.StringToHash("DeathType_int");
        public static readonly int Animation_int = Animator.StringToHash("Animation_int");
        public static readonly int Body_Horizontal_f = Animator.StringToHash("Body_Horizontal_f");
        public static readonly int Body_Vertical_f = Animator.StringToHash("Body_Vertical_f");
        public static readonly int Head_Horizontal_f = Animator.StringToHash("Head_Horizontal_f");
        public static readonly int Head_Vertical_f = Animator.StringToHash("Head_Vertical_f");

        /// <summary>
        /// The same hashing applies to these four; a name changed in only one place, here or in the
        /// controller, stops matching.
        /// </summary>
        public static readonly int Lobby_action = Animator.StringToHash("Lobby_action");
        public static readonly int HelicopterAction = Animator.StringToHash("HelicopterAction");
        public static readonly int IdleAction = Animator.StringToHash("IdleAction");
        public static readonly int IsParachuting = Animator.StringToHash("IsParachuting");
    }
}
