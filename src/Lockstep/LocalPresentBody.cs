/*
 * Tracks contact state and per-step prediction data for a logic body. Initialize subscribes to the
 * body's contact enter and exit events, which toggle _isContacted. OnLateSimulate resets the
 * prediction counters and the accumulated time after every logic step. Predict extrapolates one
 * step ahead from the body's current velocity.
 */
using UnityEngine;

namespace Lockstep
{
    public class LocalPresentBody : BehaviourHelper
	{

		LSBody _logicBody;
		bool _simulateNextFrame;
		bool _isContacted;
		bool _isPredicting;
		int _predictedNum;
		int _lastPredictedNum;
		int _maxPredictedNum = 10;
		float _accumilatedTime;
        Vector3 _velocity;
        Vector3 _predictPosition;
        private Vector3 velocityPosition = Vector3.zero;
        public void Initialize(LSBody logicBody)
		{
			_logicBody = logicBody;
			_logicBody.onContactEnter += OnContactEnter;
			_logicBody.onContactExit += OnContactExit;
		}

		void OnContactEnter(LSBody body)
		{
			_isContacted = true;
		}
		
		void OnContactExit(LSBody body)
		{
			_isContacted = false;
		}
		
		protected override void OnLateSimulate()
		{
			_simulateNextFrame = true;
			_accumilatedTime = 0;
			// Saves the last step's prediction count before clearing it for the new step.
			_lastPredictedNum = _predictedNum;
			_predictedNum = 0;
			_isPredicting = false;
        }
		
        protected override void OnVisualize()
        {
        }
		
		void Predict()
		{
			Vector2d velocity = _logicBody._velocity;
			// A zero velocity leaves prediction off and keeps the previous predicted values
			// unchanged.
			if(velocity.FastMagnitude() != 0)
			{
				Vector2d pred = _logicBody._position;
				// Adding one velocity step to the position gives the predicted next position.
				pred += velocity;
				
				// For example, a velocity of 0.1 per step becomes 2 after this scaling by 20.
				velocity *= LockstepManager.FrameRate;
                
				_velocity = velocity.ToVector3();
				_predictPosition = pred.ToVector3(_logicBody._heightPos.ToFloat());
				
				_isPredicting = true;
			}
		}
		
	}
}
