/*
 * Extension helpers used across the client. Byte conversions copy raw bits between byte and sbyte
 * arrays and encode or decode text as UTF-8, and a null or empty input gives an empty result. The
 * GameObject helpers look up NormalUIAnimHolder or AnimationInfoHolder on an object to drive its
 * UI animations; others find children, reparent objects and set layers. Delayed actions are handed
 * to VPTimer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
    public static sbyte[] ToSBytes(this byte[] bytes, int iLen)
    {
        if (bytes == null || iLen == 0)
        {
            return new sbyte[0];
        }

        sbyte[] ret = new sbyte[iLen];
        // Buffer.BlockCopy copies bits, so bytes of 128 and above become negative: 200 becomes
        // -56. An iLen larger than the source throws.
        Buffer.BlockCopy(bytes, 0, ret, 0, ret.Length);
        return ret;
    }

    public static sbyte[] ToSBytes(this byte[] bytes)
    {
        return ToSBytes(bytes, bytes == null ? 0 : bytes.Length);
    }

    public static sbyte[] ToSBytes(this string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new sbyte[0];
        }
        return ToSBytes(System.Text.Encoding.UTF8.GetBytes(str));
    }

    public static byte[] ToBytes(this string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new byte[0];
        }
        return System.Text.Encoding.UTF8.GetBytes(str);
    }

    public static byte[] ToBytes(this sbyte[] bytes, int iLen)
    {
        if (bytes == null || iLen == 0)
        {
            return new byte[0];
        }

        byte[] ret = new byte[iLen];
        Buffer.BlockCopy(bytes, 0, ret, 0, ret.Length);
        return ret;
    }

    public static byte[] ToBytes(this sbyte[] bytes)
    {
        return ToBytes(bytes, bytes == null ? 0 : bytes.Length);
    }

    public static string ToString(this sbyte[] bytes, int iLen)
    {
        if (bytes == null || iLen <= 0)
        {
            return string.Empty;
        }
        // Goes through the unsigned copy because UTF-8 decoding takes byte arrays.
        byte[] codes = ToBytes(bytes, iLen);
        return System.Text.Encoding.UTF8.GetString(codes);
    }

    public static string ToString(this sbyte[] bytes)
    {
        return ToString(bytes, bytes == null ? 0 : bytes.Length);
    }

    /// <summary>
    /// An instance call such as bytes.ToString() picks object.ToString over this extension, so this
    /// name gives a form that can be called on the array itself.
    /// </summary>
    public static string ToStringEx(this sbyte[] bytes)
    {
        return ToString(bytes, bytes == null ? 0 : bytes.Length);
    }

    public static string ToString(this byte[] bytes, int iLen)
    {
        // A null array gives an empty string; a non-positive length, or one past the end, decodes
        // the whole array instead of failing.
        if (bytes == null || iLen <= 0 || iLen > bytes.Length)
        {
            return bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes);
        }
        return System.Text.Encoding.UTF8.GetString(bytes, 0, iLen);
    }

    public static void RunNextFrame(this MonoBehaviour behaviour, Action action, float fDelay = 0.0f)
    {
        if (behaviour == null || action == null)
        {
            return;
        }
        // The action is scheduled on VPTimer after fDelay; behaviour is only checked for null and
        // is not passed to the timer.
        VPTimer.In(fDelay, () => { action(); });

    }

    public static void RunNextFrame(this BaseControl control, Action action, float fDelay = 0.0f)
    {
        if (action == null)
        {
            return;
        }
        VPTimer.In(fDelay, () => { action(); });

    }

    #region GameObject

    public static void BeginLoop(this GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        var holder = obj.GetComponent<NormalUIAnimHolder>();
        if (holder == null)
        {
            return;
        }
        // Both the animation reference and the clip name must be set, or the call does nothing;
        // StopLoop applies the same rule.
        if (holder.AnimLoop == null || string.IsNullOrEmpty(holder.LoopAnimName))
        {
            return;
        }
        holder.AnimLoop.Play(holder.LoopAnimName);
    }

    public static void StopLoop(this GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        var holder = obj.GetComponent<NormalUIAnimHolder>();
        if (holder == null)
        {
            return;
        }
        if (holder.AnimLoop == null || string.IsNullOrEmpty(holder.LoopAnimName))
        {
            return;
        }
        holder.AnimLoop.Stop(holder.LoopAnimName);
    }

    public static void StopEnter(this GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        var holder = obj.GetComponent<NormalUIAnimHolder>();
        if (holder == null)
        {
            return;
        }
        if (holder.AnimEnter == null || string.IsNullOrEmpty(holder.EnterAnimName))
        {
            return;
        }
        AnimMgr.DeleteAnim(holder.AnimEnter, holder.EnterAnimName);
        holder.AnimEnter.Stop(holder.EnterAnimName);
    }

    public static void PlayUIAnim(this GameObject obj, string eventName, Action action = null)
    {
        // With no object or no AnimationInfoHolder the callback runs at once, so callers that wait
        // for the animation to finish still continue.
        if (obj == null)
        {
            if (action != null)
            {
                action();
            }
            return;
        }
        var animInfo = obj.GetComponent<AnimationInfoHolder>();
        if (animInfo == null)
        {
            if (action != null)
            {
                action();
            }
            return;
        }
        animInfo.PlayAnim(eventName, action);
    }

    public static GameObject GetChild(this GameObject obj, string name)
    {
        GameObject target = null;
        if (obj != null && !string.IsNullOrEmpty(name))
        {
            // Transform.Find searches direct children, or a path such as "a/b".
            Transform tmp = obj.transform.Find(name);
            if (tmp != null && tmp.gameObject != null)
            {
                target = tmp.gameObject;
            }

            // Falls back to the suffix Unity appends to instantiated copies, so "Icon" becomes
            // "Icon(Clone)". When the first lookup succeeded, name is unchanged and the second
            // Find returns the same child.
            if (target == null)
            {
                name = name + "(Clone)";
            }
            tmp = obj.transform.Find(name);
            if (tmp != null && tmp.gameObject != null)
            {
                target = tmp.gameObject;
            }
        }
        return target;
    }

    public static void AddTo(this GameObject son, GameObject parent)
    {
        if (son != null && parent != null)
        {
            // Setting parent keeps the world position and rotation, so the local values change to
            // match.
            son.transform.parent = parent.transform;
        }
    }

    public static void AddToWithoutTransform(this GameObject son, GameObject parent)
    {
        if (son != null && parent != null)
        {

            Quaternion localRotateV = son.transform.localRotation;
            Vector3 localPosV = son.transform.localPosition;
            son.transform.parent = parent.transform;
            // Restoring the saved local values keeps the same offset from the new parent instead
            // of the same world placement; scale is not restored.
            son.transform.localRotation = localRotateV;
            son.transform.localPosition = localPosV;
        }
    }


    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;

        // Visits every descendant depth-first, not only the direct children.
        foreach (Transform child in obj.transform)
            SetLayerRecursively(child.gameObject, newLayer);
    }

    #endregion
}
