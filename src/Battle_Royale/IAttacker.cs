/*
 * Source of an attack: its transform, view and owner ids, group, bot flag and position.
 */
using UnityEngine;

namespace Battle_Royale
{
    public interface IAttacker
    {
        Transform transform { get; }
        int ViewId { get; }
        int OwnerId { get; }
        int GroupID { get; }
        bool IsBot { get; }
        Vector3 Pos { get; }
    }
}
