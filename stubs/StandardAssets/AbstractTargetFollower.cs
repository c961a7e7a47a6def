// Stand-in for UnityStandardAssets.Cameras.AbstractTargetFollower (Unity Standard Assets): the base of camera rigs
// that follow a target; while enabled and given a target it calls FollowTarget each fixed step or each LateUpdate.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	public abstract class AbstractTargetFollower : MonoBehaviour
	{
		public enum UpdateType { FixedUpdate, LateUpdate }

		public Transform target;
		public UpdateType updateType = UpdateType.LateUpdate;

		protected abstract void FollowTarget(float deltaTime);

		void FixedUpdate()
		{
			if (updateType == UpdateType.FixedUpdate && target != null) FollowTarget(Time.deltaTime);
		}

		void LateUpdate()
		{
			if (updateType == UpdateType.LateUpdate && target != null) FollowTarget(Time.deltaTime);
		}
	}
}
