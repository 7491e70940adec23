/*
 * Spawns floating damage numbers on the HUD canvas above a hit agent, tweens each one up and to
 * the right, and then destroys it. _CachedDamage counts the live numbers per target: PlayDamage
 * increments the count and OnDamageAnimCallBack decrements it. When a target already has a live
 * number, the new one starts 0.1 s later so that stacked hits are staggered. Setup must run before
 * PlayDamage, because it creates the dictionary and finds the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lockstep
{
    public class DamageTextManager : LockstepComponent
    {
        /// <summary>
        /// cached num of damage effect per agent
        /// </summary>
        Dictionary<int, int> _CachedDamage;

        Transform _Parent;

        public DamageTextManager()
        {

        }

        public void Setup()
        {
            _CachedDamage = new Dictionary<int, int>();
            // GameObject.Find returns null if this path is absent, and reading .transform then
            // throws.
            _Parent = GameObject.Find("/Canvas/Hud_Players").transform;
        }

        public void Initialize()
        {

        }

        public void LateInitialize()
        {

        }

        public void Deactivate()
        {

        }

        /// <summary>
        /// The crit flag picks which prefab is used, and the text is the damage prefixed with a
        /// minus sign, so 25 becomes "-25".
        /// </summary>
        GameObject CreateDamage(int damage, bool bCrit)
        {
            GameObject go = null;
            if (bCrit)
                go = UnityEngine.Object.Instantiate(ResourcesManager.ResourcesLoad("UI/BattleScene/DamageCritText")) as GameObject;
            else
                go = UnityEngine.Object.Instantiate(ResourcesManager.ResourcesLoad("UI/BattleScene/DamageText")) as GameObject;
            Text text = go.GetComponent<Text>();
            text.text = "-" + damage;
            return go;
        }

        public void PlayDamage(int damage, LSAgent target, bool bCrit)
        {
            if (target == null) return;

            //cached check
            int cachedCount = 0;
            // cachedCount holds the count before this hit. A first hit on an idle target sees 0,
            // and a hit while one number is still animating sees 1.
            if (_CachedDamage.ContainsKey(target.GlobalID))
            {
                cachedCount = _CachedDamage[target.GlobalID];
                _CachedDamage[target.GlobalID] = cachedCount + 1;
            }
            else
            {
                _CachedDamage.Add(target.GlobalID, 1);
            }

            GameObject go = CreateDamage(damage, bCrit);
            go.transform.SetParent(_Parent.transform, false);
            RectTransform childRT = go.transform as RectTransform;

            // Without a main camera the number is not repositioned and stays at the prefab's
            // anchored position.
            Camera camera = Camera.main;
            if (camera != null)
            {
                Vector3 screenPos = UnityEngine.Camera.main.WorldToScreenPoint(target.DamageAnchor.position);
                Vector2 rectPos;
                RectTransform parentRT = childRT.parent.transform as RectTransform;
                // Converts the target's screen point into local coordinates of the HUD parent
                // through the UI camera. If the conversion fails, the number is removed at once
                // through the callback so the count is undone.
                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRT, screenPos, GameObject.Find("UICamera").GetComponent<Camera>(), out rectPos))
                {
                    OnDamageAnimCallBack(target.GlobalID, go);
                    return;
                }
                childRT.anchoredPosition = rectPos;
            }
            go.transform.localScale = new Vector3(1, 1, 1);

            Sequence seq = DOTween.Sequence();
            // Only hits that overlap an existing number on the same target get the 0.1 s delay.
            if (cachedCount >= 1)
                seq.AppendInterval(0.1f);

            Vector3 oriPos = go.transform.localPosition;
            // Moves 20 units right and 30 up over 0.3 s, then decrements the count and destroys
            // the object.
            seq.Append(go.transform.DOLocalMove(new Vector3(oriPos.x + 20, oriPos.y + 30, 0), 0.3f).OnComplete(() => { OnDamageAnimCallBack(target.GlobalID, go); }));//end callback

            seq.Play();
        }

        /// <summary>
        /// The count is decremented but the entry is never removed, so a target's entry stays in
        /// the dictionary at 0.
        /// </summary>
        void OnDamageAnimCallBack(int targetId, GameObject go)
        {
            int cachedCount = _CachedDamage[targetId];
            _CachedDamage[targetId] = cachedCount - 1;

            GameObject.Destroy(go);
        }

    }
}
