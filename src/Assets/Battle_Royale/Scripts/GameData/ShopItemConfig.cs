/*
 * Generic ScriptableObject holding two arrays of shop items from a single category, items and
 * itemsExtended, and turning either array into a dictionary keyed by item id. ConvertToDictionary
 * checks every entry as it goes and throws on the first empty name, wrong category or repeated id.
 * Bad config data therefore fails when a dictionary is built. The random-id helpers pick a
 * uniformly random entry from an array.
 */
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Common.Item;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.GameData
{
    [CreateAssetMenu(fileName = "ShopItemConfig", menuName = "Battle Royale Settings/ShopItem Config", order = 5)]
    public class ShopItemConfig<T> : ScriptableObject where T : ShopItem
    {
        public ItemCategory category;

        public T[] items;
        
        public T[] itemsExtended;

        /// <summary>
        /// Virtual, so a derived config can change how the main dictionary is built. The extended
        /// dictionary is not virtual.
        /// </summary>
        public virtual Dictionary<int, T> GetItemsDictionary()
        {
            return ConvertToDictionary(items);
        }
        public Dictionary<int, T> GetExtendedItemsDictionary()
        {
            return ConvertToDictionary(itemsExtended);
        }

        public int GetRandomExtendedItemId()
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Length-1. With an empty array the index is 0 and the access throws.
            var index = Random.Range(0, itemsExtended.Length);
            return itemsExtended[index].identifier.id;
        }

        public int GetRandomItemId()
        {
            var index = Random.Range(0, items.Length);
            return items[index].identifier.id;
        }
        
        protected Dictionary<int, T> ConvertToDictionary(T[] itemsToConvert)
        {
            var dictionary = new Dictionary<int, T>();
            // A missing array gives an empty dictionary and an error log, not an exception.
            if (itemsToConvert == null)
            {
                Debug.LogError("no items to convert");
                return dictionary;
            }

            foreach (var shopItem in itemsToConvert)
            {
                if (string.IsNullOrEmpty(shopItem.name))
                {
                    throw new UnityException(string.Format("Item {0} {1} Name Is Empty", shopItem.identifier.category,
                        shopItem.identifier.id));
                }

                // Every item must belong to this config's category.
                if (shopItem.identifier.category != category)
                {
                    throw new UnityException(string.Format("Item {0} category is not {1}!", shopItem.name, category));
                }

                // Ids are the keys, so a repeated id throws instead of overwriting the earlier
                // item.
                if (dictionary.ContainsKey(shopItem.identifier.id))
                {
                    throw new UnityException(string.Format("Duplicate item Id \"{0}\" in category {1}",
                        shopItem.identifier.id, category));
                }

                dictionary.Add(shopItem.identifier.id, shopItem);
            }

            return dictionary;
        }
    }
}
