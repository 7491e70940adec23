/*
 * Shows one learned passive skill. Initialize stores its ID, shows the small icon variant loaded
 * by the skill's enum name, and plays a 0.3-second effect as a child at its local origin. SetLevel
 * shows the level badge only above level 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lockstep
{
    public class SelectedSkillHandler : MonoBehaviour {
        [SerializeField]
        private Image _SkillImage;
        [SerializeField]
        private GameObject _LevelGameObject;
        [SerializeField]
        private Text _LevelText;

        public int ID;
        public void Initialize(int selectedSkillId){
            ID = selectedSkillId;
            PassiveAbilitiesID abilityId = ((PassiveAbilitiesID)selectedSkillId);
            Sprite sp = Resources.Load<GameObject>("UI/BattleScene/Icon_" + abilityId.ToString() + "_Small").GetComponent<Image>().sprite;
            _SkillImage.sprite = sp;
            var go = Instantiate(ResourcesManager.ResourcesLoad("UI/BattleScene/UI_beidongtexiao01")) as GameObject;
            LSEffect effect = go.AddComponent<LSEffect>();
            effect.defaultDuration = 0.3f;
            effect.Setup(string.Empty);
            effect.Initialize();
            go.transform.SetParent(this.gameObject.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
        }

        public void SetLevel(int Level) {
            // Level 1 or lower hides the badge, so a skill at its first level carries no number.
            if (Level <= 1) {
                _LevelGameObject.SetActive(false);
            }else{
                _LevelGameObject.SetActive(true);
                _LevelText.text = Level.ToString();
            }
        }
    }
}
