/*
 * Spawns waves of experience items on random free grid cells. Awake loads the ExpConfig table into
 * _cachedExpConfig. OnGameStart hands CreateExp to the core timer with _duration as its interval.
 * Each call spawns wave _index and then advances it, and once every configured wave has been
 * spawned, later calls do nothing. In each wave, the Exp and Count lists are turned into Count
 * items, each worth the matching Exp.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Lockstep
{
    /// <summary>
    /// 词条刷新规则
    /// </summary>
    public class RefreshExpHelper : BehaviourHelper
    {
        /// <summary>
        /// Number of frames between waves; passed to the timer as its interval.
        /// </summary>
        [FrameCount(false)]
        [SerializeField]
        private int _duration;

        private enum ExpItemType
        {
            Exp_10 = 1, // 刷新10经验词条
            Exp_20 = 2, // 刷新20经验词条
        }

        private GridManager GridManager;
        private ItemManager ItemManager;

        /// <summary>
        /// 当前生成波次
        /// </summary>
        private int _index;
        /// <summary>
        /// 经验掉落信息表
        /// </summary>
        private List<Configuration.ExpConfig> _cachedExpConfig;

        private void Awake()
        {
            // Cached once here; CreateExpItems uses both managers for every item.
            GridManager = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            ItemManager = ManagerContext.GetManager(Managers.ItemManager) as ItemManager;
            _index = 0;

            TextAsset configAsset = Resources.Load("Asset/ExpConfig") as TextAsset;
            if (null != configAsset)
            {
                ExpConfigLoader.getInstance().load(configAsset.bytes);
                _cachedExpConfig = ExpConfigLoader.getInstance().getAllCachedConfig();
            }
        }

        protected override void OnGameStart()
        {
            // 刷新经验词条
            var timer = ManagerContext.GetManager(Managers.CoreTimerManager) as CoreTimerManager;
            timer.In(0, CreateExp, 0, _duration);
        }

        private void CreateExp()
        {
            // Stops once _index is past the last wave; for example, with 3 waves the fourth call
            // returns at once.
            if (_cachedExpConfig.Count <= _index)
            {
                return; 
            }

            Configuration.ExpConfig config = _cachedExpConfig[_index];
            // Exp and Count are read as parallel lists: Exp[i] is the value of each item, and
            // Count[i] is how many items to spawn.
            for (int i = 0; i < config.Exp.Count; ++i)
            {
                // Values up to 5 use the Exp1Item prefab and larger values use Exp2Item, but the
                // item always carries the exact value. For example, 3 gives an Exp1Item worth 3,
                // and 8 gives an Exp2Item worth 8.
                if (config.Exp[i] <= 5)
                {
                    CreateExpItems(ExpItemType.Exp_10, config.Exp[i], config.Count[i]);
                }
                else
                {
                    CreateExpItems(ExpItemType.Exp_20, config.Exp[i], config.Count[i]);
                }
            }

            ++_index;
        }

        private void CreateExpItems(ExpItemType tyoe, int Exp, int Num)
        {
            for (int i = 0; i < Num; ++i)
            {
                var availableGridCount = GridManager.AvailableGridsCount;
                // Stops early when no free cell is left, so a wave may spawn fewer than Num items.
                if (availableGridCount <= 0)
                {
                    break;
                }

                // The random number is used as an index into AvailableGrids, so it picks one of
                // the currently free cells.
                var randomIndex = RandRange.RangedRandom(0, availableGridCount);
                var grid = GridManager.AvailableGrids[randomIndex];

                // The two cases differ only in the item type they create.
                switch (tyoe)
                {
                    case ExpItemType.Exp_10:
                        {
                            ExpItem expItem = ItemManager.CreateItem(ItemType.Exp1Item) as ExpItem;
                            long x = GridManager.GetWorldX(grid.GridX);
                            long y = GridManager.GetWorldY(grid.GridY);
                            expItem.Initialize(new Vector3d(x, y, 0), Exp);
                            
                            expItem.gameObject.SetActive(true);
                        }
                        break;
                    case ExpItemType.Exp_20:
                        {
                            ExpItem expItem = ItemManager.CreateItem(ItemType.Exp2Item) as ExpItem;
                            long x = GridManager.GetWorldX(grid.GridX);
                            long y = GridManager.GetWorldY(grid.GridY);
                            expItem.Initialize(new Vector3d(x, y, 0), Exp);
                            
                            expItem.gameObject.SetActive(true);
                        }
                        break;
                }
            }
        }
    }
}
