/*
 * The heroes' data by hero id and level (the asset Resources/Asset/CharacterDatas, loaded through
 * ResourcesManager.GetCharacterManager): a level's HP, damage and velocity (fixed; velocity per logic
 * frame), the exp needed to reach it from the level below, and the hero's model and player prefabs.
 * A hero's top level is its highest row. Rank.Bronze is the level a hero enters the battle at.
 */
using System;
using UnityEngine;

namespace Lockstep
{
    [Serializable]
    public class Character
    {
        public int id;
        public int level;
        public int exp;
        public long velocity;
        public long damage;
        public long hp;
        public string modePrefab;
        public string playerPrefab;
    }

    public class CharacterManager : ScriptableObject
    {
        public static CharacterManager Instance { get; set; }

        public Character[] Datas;

        /// <summary>The row of that hero and level, or null.</summary>
        public Character GetCharacter(int heroId, int level)
        {
            for (int i = 0; i < Datas.Length; i++)
            {
                if (Datas[i].id == heroId && Datas[i].level == level)
                {
                    return Datas[i];
                }
            }
            return null;
        }

        public int GetMaxLevel(int heroId)
        {
            int max = 0;
            for (int i = 0; i < Datas.Length; i++)
            {
                if (Datas[i].id == heroId && Datas[i].level > max)
                {
                    max = Datas[i].level;
                }
            }
            return max;
        }
    }

    public enum Rank
    {
        Bronze = 1,
    }
}
