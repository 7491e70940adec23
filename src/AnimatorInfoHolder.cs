/*
 * Plays clips of the object's legacy Animation component by event name and runs a callback after
 * each clip's end event, using the same steps as AnimationInfoHolder. Unlike it, PlayAnim here has
 * no default for the action, there is no StopAnim or OnAnimationEvent, and the end event is added
 * to every clip, looping or not.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AnimatorInfoHolder : MonoBehaviour, AnimInfoHolderInterface
{
    [SerializeField]
    protected List<ListAnimItem> listAnims = new List<ListAnimItem>();

    private Dictionary<string, Action> dicAnimCallbacks = new Dictionary<string, Action>();

    public void PlayAnim(string eventName, Action action)
    {
        ListAnimItem item = GetAnimItem(eventName);
        if(null != item)
        {
            // Needs the clip to exist and no callback pending for a clip still playing; when a
            // pending clip is running, the new action is dropped without being run.
            if (FixAnimationClipEndEvent(item)
                && RepairCallbackDictionary(item.eventName))
            {
                InnerPlayAnim(item, action);
            }
            else if (null != action && !dicAnimCallbacks.ContainsKey(item.eventName))
            {
                // Runs only when the clip or Animation is missing and nothing is pending for this
                // name.
                action.Invoke();  // no Animation or clip: as with no anim
            }
        }
        else
        {
            if (null != action)
            {
                action.Invoke();  // install cb logic to no anim situation
            }
        }
    }

    
    
    public bool IsSerial(string eventName)
    {
        bool bResult = false;
        ListAnimItem item = GetAnimItem(eventName);
        if (null != item)
        {
            bResult = item.bSerial;
        }
        return bResult;
    }

    public float GetAnimationLength(string eventName)
    {
        float result = 0F;
        ListAnimItem item = GetAnimItem(eventName);
        Animation animation = GetAnimation();
        if (null != item && null != animation)
        {
            AnimationClip clip = animation.GetClip(item.animName);
            if (null != clip)
            {
                result = clip.length;
            }
        }
        return result;
    }

    private bool FixAnimationClipEndEvent(ListAnimItem item)
    {
        if (!item.bFixEndEvent)
        {
            Animation animation = GetAnimation();
            if (null == animation)
            {
                return false;
            }

            AnimationClip clip = animation.GetClip(item.animName);
            if (null == clip)
            {
                return false;
            }

            // No wrap-mode check here, so a looping clip also gets an event at its length and its
            // callback is released when the first pass ends.
            AnimationEvent evt = new AnimationEvent();
            evt.time = clip.length;
            evt.stringParameter = item.eventName;
            evt.functionName = "OnAnimationEnd";

            clip.AddEvent(evt);

            // Set only after the event is added, so a missing clip is retried on the next play.
            item.bFixEndEvent = true;
        }

        return true;
    }

    /// <summary>
    /// True when nothing is pending, or when the pending clip has stopped or no Animation exists;
    /// in that case the old callback is discarded unrun.
    /// </summary>
    private bool RepairCallbackDictionary(string eventName)
    {
        bool isNeedToAdd = false;

        ListAnimItem item = GetAnimItem(eventName);

        if (null != item)
        {
            if (!dicAnimCallbacks.ContainsKey(item.eventName))
            {
                isNeedToAdd = true;
            }
            else
            {
                Animation animation = GetAnimation();

                bool isAnimStopped = true;

                if (animation)
                {
                    isAnimStopped = !animation.IsPlaying(item.animName);
                }
				
				// Animation is early than the real end event.
				// The animation have been stopped.
				if (isAnimStopped)
				{
					dicAnimCallbacks.Remove(item.eventName);
					isNeedToAdd = true;
				}
			}
		}
		
        return isNeedToAdd;
    }

    private void InnerPlayAnim(ListAnimItem item, Action action)
    {   
        Animation animation = GetAnimation();
        if (null != animation)
        {            
			animation.Play(item.animName);
            
            // Replaces any earlier entry for the name; a null action is stored too.
            dicAnimCallbacks[item.eventName] = action;
        }
    }
    
    public void OnAnimationEnd(string eventName)
    {
        if (dicAnimCallbacks.ContainsKey(eventName))
        {
            Action act = dicAnimCallbacks[eventName];

            // Removed before scheduling, so the callback may safely start the same animation
            // again.
            dicAnimCallbacks.Remove(eventName);

            // overlay callback to next frame to solve reenter problem.
            Utils.RunNextFrame(this, act);
        }
    }

    private Animation GetAnimation()
    {
        if (gameObject)
        {
            return gameObject.GetComponent<Animation>();
        }
        return null;
    }

    private ListAnimItem GetAnimItem(string eventName)
    {

        ListAnimItem item = null;
        for (int i = 0; i < listAnims.Count; ++i )
        {
            ListAnimItem candidate = listAnims[i];
            // Linear search; the first matching name wins.
            if (candidate.eventName == eventName)
            {
                item = candidate;
                break;
            }
        }
        return item;
    }
}
