/*
 * An empty UIMiniMap subclass that adds no behaviour of its own.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIMiniMapPripyat : UIMiniMap
    {

    }
}
