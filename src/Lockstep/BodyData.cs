/*
 * One queued visual state of a body for LSPresentBody: where it is shown and how it is turned, and
 * which of the two the logic reported.
 */
using UnityEngine;

namespace Lockstep
{
    public struct BodyData
    {
        public Vector3 visualPosition;
        public Quaternion visualRot;
        public bool SetVisualPosition;
        public bool SetVisualRotation;
    }
}
