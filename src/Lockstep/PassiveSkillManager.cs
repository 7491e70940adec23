/*
 * The passive skill table, a data asset. Initialize indexes its rows by SkillID * 100 + Level and
 * makes it the instance the game reads; the level-1 rows give the general skills offered at odd
 * levels and, in table order, each hero's own skills for levels 2, 4, ...
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lockstep
{
    public class PassiveSkillManager : ScriptableObject
    {
        public static PassiveSkillManager Instance { get; private set; }

        [SerializeField]
        private PassiveSkill[] Datas;

        private Dictionary<int, PassiveSkill> _datas;

        public List<PassiveSkill> GeneralSkills { get; private set; }

        public void Initialize()
        {
            Instance = this;
            _datas = new Dictionary<int, PassiveSkill>();
            GeneralSkills = new List<PassiveSkill>();
            for (int i = 0; i < Datas.Length; i++)
            {
                _datas[Datas[i].SkillID * 100 + Datas[i].Level] = Datas[i];
                if (Datas[i].Level == 1 && Datas[i].Type == PassiveSkillType.Ability)
                {
                    GeneralSkills.Add(Datas[i]);
                }
            }
        }

        public PassiveSkill GetScriptableData(int key)
        {
            PassiveSkill skill;
            _datas.TryGetValue(key, out skill);
            return skill;
        }

        public PassiveSkill GetSkillParam(int id, int level)
        {
            return GetScriptableData(id * 100 + level);
        }

        public List<PassiveSkill> GetHeroSkills(int heroId)
        {
            List<PassiveSkill> skills = new List<PassiveSkill>();
            for (int i = 0; i < Datas.Length; i++)
            {
                if (Datas[i].Level == 1 && Datas[i].HeroID == heroId && Datas[i].Type != PassiveSkillType.Ability)
                {
                    skills.Add(Datas[i]);
                }
            }
            return skills;
        }
    }
}
