/*
 * Something bots can aim at: its transform, target type, view id and dead flag.
 */
using UnityEngine;

namespace Battle_Royale
{
    public interface ITarget
    {
        Transform transform { get; }
        TargetType Type { get; }
        int ViewId { get; }
        bool IsDead { get; }
    }
}
