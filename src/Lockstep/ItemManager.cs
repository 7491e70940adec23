/*
 * Pools item GameObjects by type. Setup loads the two configured prefabs and pre-instantiates up
 * to 100 inactive copies of each under a single ItemNode. CreateItem pops from the matching pool
 * or instantiates a new copy when the pool is empty, and RecycleItem deactivates an item and
 * pushes it back. The pool key is the config index, and that same index is cast to ItemType, so
 * the order of _itemConfigs must match the numeric ItemType values.
 */
using System;
using System.Collections.Generic;
using Lockstep;
using UnityEngine;

namespace Lockstep
{
    public class ItemConfig
    {
        public ItemType _type;
        public int _maxCachedNum;
        public string _resourcePath;
    }

    public class ItemManager : LockstepComponent
    {
        /// <summary>
        /// item pool
        /// </summary>
        Dictionary<int, FastCollections.FastStack<Item>> ItemPool;
        /// <summary>
        /// Index i holds the config for pool key i and for ItemType value i.
        /// </summary>
        ItemConfig[] _itemConfigs;

        Transform _ItemNode;

        public ItemManager() { }

        public void Setup()
        {
            GameObject go = new GameObject("ItemNode");
            _ItemNode = go.transform;
            _ItemNode.position = UnityEngine.Vector3.zero;

            ItemPool = new Dictionary<int, FastCollections.FastStack<Item>>();

            _itemConfigs = new ItemConfig[2];
            ItemConfig tmpConfig = new ItemConfig();
            tmpConfig._type = ItemType.Exp1Item;
            tmpConfig._maxCachedNum = 100;
            tmpConfig._resourcePath = "Map/Items/XP_01";
            _itemConfigs[0] = tmpConfig;

            tmpConfig = new ItemConfig();
            tmpConfig._type = ItemType.Exp2Item;
            tmpConfig._maxCachedNum = 100;
            tmpConfig._resourcePath = "Map/Items/XP_03";
            _itemConfigs[1] = tmpConfig;

            //////初始化对象池
            for (int i = 0; i < 2; ++i)
            {
                FastCollections.FastStack<Item> itemList = new FastCollections.FastStack<Item>();
                ItemPool.Add(i, itemList);

                // If the prefab fails to load, filling stops and that pool stays empty. CreateItem
                // then falls through to RawCreateItem, which returns null.
                for (int j = 0; j < _itemConfigs[i]._maxCachedNum; ++j)
                {
                    Item item = RawCreateItem(i);
                    if (null == item)
                    {
                        break;
                    }

                    item.gameObject.SetActive(false);
                    itemList.Add(item);
                }
            }
        }

        public void Initialize() { }

        public void LateInitialize() { }

        public void Deactivate() { }

        private Item RawCreateItem(int key)
        {
            UnityEngine.Object prefab = ResourcesManager.ResourcesLoad(_itemConfigs[key]._resourcePath);
            if (null == prefab)
            {
                return null;
            }

            GameObject newGo = UnityEngine.Object.Instantiate(prefab) as GameObject;
            newGo.transform.SetParent(_ItemNode);

            Item item = newGo.GetComponent<Item>();
            // The pool index doubles as the item's type, and RecycleItem later uses Type to pick
            // the pool it returns to.
            item.Type = (ItemType)key;

            return item;
        }

        public Item CreateItem(ItemType type)
        {
            int index = ((int)type);
            // A type with no pool returns null instead of throwing.
            if (!ItemPool.ContainsKey(index))
            {
                return null;
            }

            FastCollections.FastStack<Item> list = ItemPool[index];
            if (list.Count > 0)
            {
                // A popped item is still inactive from Setup or RecycleItem, whereas a freshly
                // instantiated one keeps the prefab's active state.
                return list.Pop();
            }

            return RawCreateItem((int)type);
        }

        public void RecycleItem(Item item)
        {
            item.gameObject.SetActive(false);
            // Nothing caps a pool at _maxCachedNum, so a pool grows with every recycled item that
            // was created beyond it.
            ItemPool[(int)item.Type].Add(item);
        }

    }
}
