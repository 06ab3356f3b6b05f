/*
 * Base for objects that follow a transform. LateUpdate calls the subclass's FollowTarget each
 * frame, after Update has moved things, and does nothing while no target is set.
 */
using UnityEngine;

namespace Battle_Royale
{
    public abstract class AbstractTargetFollower : BaseObj
    {
        protected Transform m_Target;

        protected abstract void FollowTarget(float deltaTime);

        public void SetTarget(Transform newTransform)
        {
            m_Target = newTransform;
        }

        private void LateUpdate()
        {
            if (m_Target != null)
            {
                FollowTarget(Time.deltaTime);
            }
        }
    }
}
