/*
 * Fills one leaderboard row with a hero's name and uses TotalExp as the score. Setting IsSelf
 * paints both texts with the _yellow color, or white otherwise, independently of SetHeroInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lockstep
{
    public class RankItemHandler : MonoBehaviour {
        [SerializeField]
        private Text _Name;
        [SerializeField]
        private Text _Score;

        private bool _isSelf;
        public bool IsSelf
        {
            get => _isSelf; set
            {
                _isSelf = value;
                if (_isSelf)
                {
                    _Name.color = _yellow;
                    _Score.color = _yellow;
                }
                else
                {
                    _Name.color = _white;
                    _Score.color = _white;
                }
            }
        }
        
        /// <summary>
        /// Both colors are field initializers, so they are ready before any IsSelf assignment.
        /// </summary>
        Color _white = new Color(1, 1, 1);
        Color _yellow = new Color(0xfd/255f,0xe5/255f,0x47/255f);
        public void SetHeroInfo(HeroAgent agent) {
            _Name.text = agent.AgentName;
            _Score.text = agent.TotalExp.ToString();
        }
    }
}
