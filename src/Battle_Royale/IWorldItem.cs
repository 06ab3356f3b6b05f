/*
 * World object that carries a list of item data and takes updates as a raw int array.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public interface IWorldItem
    {
        int ViewId { get; }
        List<ItemData> Data { get; }
        void NetWorldItemData(int[] raw);
    }
}
