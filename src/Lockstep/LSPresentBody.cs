/*
 * Smooths the on-screen transform of a logic body between simulation steps. OnSetVisuals receives
 * each new logic state. The first state starts interpolating from the current transform toward the
 * body's position and facing, and states that arrive while that runs are queued. Update sums frame
 * time against a 0.05 second window, lerping position and slerping rotation. When the window is
 * reached it snaps to the target and takes the next queued state as the new target. A state that
 * reports neither position nor rotation stops interpolation and drops the queued states.
 */
using UnityEngine;

namespace Lockstep
{
	public class LSPresentBody : MonoBehaviour
	{
        //没有视觉更新的帧可能会产生的问题：
        //1、渲染模型时，视觉插值时可能会出现断层问题。
        private LSBody _logicBody;
        /// <summary>
        /// True while an interpolation target is active; while set, new states are queued instead
        /// of restarting the interpolation.
        /// </summary>
        private bool _isCanVisuals;
        /// <summary>
        /// Pending targets, taken one at a time by Update each time a window finishes.
        /// </summary>
        private FastCollections.FastQueue<BodyData> _cachedLogicBodyData = new FastCollections.FastQueue<BodyData>();
		private bool SetVisualPosition;
		private bool SetVisualRotation;
		private Vector3 lastVisualPos;
		private Vector3 visualPosition;
		private Quaternion lastVisualRot;
		private Quaternion visualRot = Quaternion.identity;
		/// <summary>
		/// Length in seconds of one interpolation window, set to 0.05 in Initialize.
		/// </summary>
		private float visualsTime;
		/// <summary>
		/// Seconds of frame time summed across Update calls since the window started; divided by
		/// visualsTime to give lerpTime.
		/// </summary>
		private float accumilatedTime;
        private float lerpTime;
        private float startTime;
        private float framesPerStep;
        private Vector3 velocityPosition = Vector3.zero;
        
		public void Initialize(LSBody logicBody)
        {
            _logicBody = logicBody;
            visualsTime = 0.05f;
            // Rendered frames per logic step: a target frame rate of 60 gives 3.
            framesPerStep = Application.targetFrameRate / 20f;
            lerpTime = 0;
        }
		
		protected void OnSetVisuals(LSBody body)
		{
			// With neither flag set there is nothing to show, so interpolation stops, the queued
			// states are dropped and the next state restarts it from the current transform.
			if(!body.SetVisualPosition && !body.SetVisualRotation)
			{
				_isCanVisuals = false;
				_cachedLogicBodyData.Clear();
				return;
			}
			
			if(!_isCanVisuals)
			{
				SetVisualPosition = body.SetVisualPosition;
				SetVisualRotation = body.SetVisualRotation;
				
				// Starting from the current transform means a new interpolation begins where the
				// object is now, with no jump.
				lastVisualPos = transform.position;
				lastVisualRot = transform.rotation;
				
				// HeightPos supplies the vertical coordinate that the two-dimensional logic
				// position lacks.
				visualPosition = body._position.ToVector3(body.HeightPos.ToFloat());
                visualRot = Quaternion.Euler(Quaternion.LookRotation(body.Forward.ToVector3()).eulerAngles);
				
				_isCanVisuals = true;

                lerpTime = 0;
                accumilatedTime = Time.deltaTime;
                // For example, with 0.02 seconds accumulated and visualsTime at 0.05, lerpTime is
                // 0.4, so the position moves 40 percent of the way.
                lerpTime = accumilatedTime / visualsTime;
				if(SetVisualPosition)
				{
					transform.position = Vector3.Lerp(lastVisualPos, visualPosition, lerpTime);
				}
				
				if(SetVisualRotation)
				{
                    transform.rotation = Quaternion.Slerp(lastVisualRot, visualRot, lerpTime);
				}
}
			else //已经开启了可视化，则缓存接下来的数据
			{
				// Each entry records only the channels the body reported; an unreported channel
				// keeps its flag false, so Update will not lerp it.
				BodyData d;
				d = new BodyData();
				if(body.SetVisualPosition)
				{
                    d.visualPosition = body._position.ToVector3(body.HeightPos.ToFloat());
					d.SetVisualPosition = true;
				}
				
				if(body.SetVisualRotation)
				{
                    d.visualRot = Quaternion.Euler(Quaternion.LookRotation(body.Forward.ToVector3()).eulerAngles);
					d.SetVisualRotation = true;
				}
				
                _cachedLogicBodyData.Add(d);
				
			}
		}
		
		void Update()
		{
			if(_isCanVisuals)
			{
                accumilatedTime += Time.deltaTime;
                lerpTime = accumilatedTime / visualsTime;
				AppRoot.getInstance().DisplayLog("lerpTime:" + lerpTime);
				if(SetVisualPosition)
				{
					transform.position = Vector3.Lerp(lastVisualPos, visualPosition, lerpTime);
				}
				
				if(SetVisualRotation)
				{
                    transform.rotation = Quaternion.Slerp(lastVisualRot, visualRot, lerpTime);
                }

                // The window counts as finished once the accumulated time reaches visualsTime or
                // comes within 0.001 seconds of it.
                if (accumilatedTime >= (visualsTime) || accumilatedTime - visualsTime >= -0.001f || visualsTime - accumilatedTime <= 0.001f)
                {
                   
                    // Snapping to the target removes any gap left by the last partial lerp step.
                    if(SetVisualPosition)
                    {
                        transform.position = visualPosition;
                    }

                    if(_cachedLogicBodyData.Count > 0)
                    {
                        BodyData d = _cachedLogicBodyData.Pop();
                        
                        SetVisualPosition = d.SetVisualPosition;
                        SetVisualRotation = d.SetVisualRotation;
                        
                        // The next interpolation starts from the point where this one ended.
                        lastVisualPos = transform.position;
                        lastVisualRot = transform.rotation;
                        visualPosition = d.visualPosition;
                        visualRot = d.visualRot;
                        AppRoot.getInstance().DisplayLog("has cached data:" + accumilatedTime);
                        accumilatedTime = 0;
                    }
                }
			}
		}
		
	}
}
