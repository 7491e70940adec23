/*
 * Keeps a fixed set of heal and speed-up pickups respawning at preset map positions. Awake builds
 * two pools of OBJIndex_MAX inactive instances under a shared root and hooks each instance's pick
 * event. A pool slot is numbered type * OBJIndex_MAX + index, and mapPoolToPos maps each slot to
 * the layout position it occupies, or to -1 when the slot is free. At game start every layout
 * position is scheduled to fill after frameCount frames. When an item is picked, its slot is freed
 * and its position is refilled after the same delay. AddItem chooses a random free slot, so the
 * pickup type at a position can change between respawns.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Lockstep
{
    public class RefreshMapItemHelper : BehaviourHelper
    {
        /// <summary>
        /// Delay in frames between a position emptying and being refilled.
        /// </summary>
        [FrameCount(false)]
        [SerializeField]
        public int frameCount;

        /// <summary>
        /// Type codes. They are also the leading factor in slot numbers, so Heal slots are 0 and 1
        /// and SpeedUp slots are 2 and 3.
        /// </summary>
        private const int OBJIndex_Heal = 0;
        private const int OBJIndex_SpeedUp = 1;

        /// <summary>
        /// Prefabs, indexed by the type codes above.
        /// </summary>
        private GameObject[] itemPrefabs;

        [System.Serializable]
        public class SingleStaticItemInfo
        {
            [SerializeField]
            public Vector3d position;
        }
        [SerializeField]
        private SingleStaticItemInfo[] singleStaticItemInfos;
        
        /// <summary>
        /// 处理item obj
        /// </summary>
        private GameObject itemNodeBase;
        private GameObject[] healObjPool;
        private GameObject[] speedUpObjPool;

        private void Awake()
        {
            int _totalCount = singleStaticItemInfos.Length;

            //init prefab obj
            itemPrefabs = new GameObject[2];
            itemPrefabs[OBJIndex_Heal] = ResourcesManager.ResourcesLoad("Map/Items/Heal") as GameObject;
            itemPrefabs[OBJIndex_SpeedUp] = ResourcesManager.ResourcesLoad("Map/Items/SpeedUp") as GameObject;

            //init instance pool: every type has OBJIndex_MAX copys with its poslist
            //only consider initposlist, no need for poslist which changes in the game
            itemNodeBase = new GameObject("ItemNodeBase");
            itemNodeBase.transform.position = Vector3.zero;

            healObjPool = new GameObject[OBJIndex_MAX];
            for (int n = 0; n < OBJIndex_MAX; n++)
            {
                GameObject _obj = GameObject.Instantiate<GameObject>(itemPrefabs[OBJIndex_Heal], itemNodeBase.transform);
                _obj.SetActive(false);
                healObjPool[n] = _obj;
                HPItem hpItem = _obj.GetComponentInChildren<HPItem>(true);
                if (hpItem != null)
                {
                    // Copies n so each closure keeps its own pool index instead of sharing the
                    // loop variable.
                    int index = n;
                    hpItem.onItemPicked += () => { OnItemPicked(OBJIndex_Heal, index); };
                }
            }

            speedUpObjPool = new GameObject[OBJIndex_MAX];
            for (int n = 0; n < OBJIndex_MAX; n++)
            {
                GameObject _obj = GameObject.Instantiate<GameObject>(itemPrefabs[OBJIndex_SpeedUp], itemNodeBase.transform);
                _obj.SetActive(false);
                speedUpObjPool[n] = _obj;
                SpeedUpItem speedUpItem = _obj.GetComponentInChildren<SpeedUpItem>(true);
                if (speedUpItem != null)
                {
                    int index = n;
                    speedUpItem.onItemPicked += () => { OnItemPicked(OBJIndex_SpeedUp, index); };
                }
            }

            //set init layout for every map item
            mapPoolToPos = new int[OBJIndex_MAX * 2];
        }

        protected override void OnGameStart()
        {
            var timeMGR = ManagerContext.GetManager(Managers.CoreTimerManager) as CoreTimerManager;
            for (int i = 0; i < mapPoolToPos.Length; i++)
            {
                mapPoolToPos[i] = -1;

                // The loop index doubles as a layout position, so positions 0 to
                // mapPoolToPos.Length - 1 are filled, one per slot; singleStaticItemInfos must
                // hold at least that many entries.
                int index = i;
                timeMGR.In(frameCount, () => { AddItem(index); });
            }
        }

        private const int OBJIndex_MAX = 2;

        private int[] mapPoolToPos;
        /// <summary>
        /// Reads the slot's position before clearing it, so the refill goes where the item was
        /// picked. For example, speed-up index 1 is slot 3.
        /// </summary>
        public void OnItemPicked(int iType, int index)
        {
            int objIndex = GetItemIndex(iType, index);
            int layoutIndex = mapPoolToPos[objIndex];

            var timeMGR = ManagerContext.GetManager(Managers.CoreTimerManager) as CoreTimerManager;
            timeMGR.In(frameCount, () => { AddItem(layoutIndex); });
            mapPoolToPos[objIndex] = -1;
        }

        /// <summary>
        /// Inverse of GetItemByIndex: heal index 1 gives 0 * 2 + 1 = 1, and speed-up index 0 gives
        /// 2.
        /// </summary>
        private int GetItemIndex(int iType, int index)
        {
            // 这里就直接写死了
            return iType * OBJIndex_MAX + index;
        }

        private GameObject GetItemByIndex(int nIndex)
        {
            // Splits a slot number back into type and pool index; for example, 3 gives type 1 and
            // index 1. Any type other than Heal goes to the speed-up pool.
            int iType = nIndex / OBJIndex_MAX;
            int iIndex = nIndex % OBJIndex_MAX;

            if (iType == OBJIndex_Heal)
            {
                return healObjPool[iIndex];
            }
            else
            {
                return speedUpObjPool[iIndex];
            }
        }

        private void AddItem(int nPos)
        {
            SingleStaticItemInfo _info = singleStaticItemInfos[nPos];

            //select one Obj from pool
            List<int> _availableObjIndexs = new List<int>();
            for (int n = 0; n < mapPoolToPos.Length; n++)
            {
                if (mapPoolToPos[n] == -1)
                {
                    _availableObjIndexs.Add(n);
                }
            }

            // When every slot is taken, nothing is placed and the position is not scheduled again.
            if (_availableObjIndexs.Count > 0)
            {
                int id = RandRange.RangedRandom(0, _availableObjIndexs.Count);
                int objIndex = _availableObjIndexs[id];

                // Recorded before the item is shown, so OnItemPicked can find this position later.
                mapPoolToPos[objIndex] = nPos;
                PutItem2Map(GetItemByIndex(objIndex), _info.position);
            }
        }

        private void PutItem2Map(GameObject obj, Vector3d position)
        {
            if (obj != null)
            {
                // The pooled instance's root must carry an AdsorbableItemBase; it is initialized
                // and marked in use before being activated.
                AdsorbableItemBase item = obj.GetComponent<AdsorbableItemBase>();
                item.Initialize(position);

                item.bInUse = true;
                obj.SetActive(true);
            }
        }
    }
}
