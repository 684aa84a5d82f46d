using System.Collections.Generic;
using UnityEngine;

namespace ZFramework.MGame
{
    /// <summary>
    /// Queued turns of the rider in the air: each turns by its degrees about its axis over its
    /// seconds, one after another. update gives this frame's part of them as euler angles.
    /// </summary>
    public class RotationManager
    {
        class RotateAction
        {
            public Vector3 axis;
            public float angle;
            public float timeLenth;
            public float curTime;
        }

        // One full turn takes as long as the step mode's one-turn jump (PlayerAnimationManager).
        const float turnTime = 1.8f;

        private List<RotateAction> actions = new List<RotateAction>();

        public void init()
        {
            actions.Clear();
        }

        public void addRotateAction(Vector3 axis, float angle, float timeLenth)
        {
            RotateAction action = new RotateAction();
            action.axis = axis;
            action.angle = angle;
            action.timeLenth = timeLenth;
            action.curTime = 0;
            actions.Add(action);
        }

        /// <summary>
        /// One turn about the up axis, its way given by dir's sign (scaled by its size).
        /// </summary>
        public void addRotateAction(float dir)
        {
            addRotateAction(Vector3.up, 360f * dir, turnTime);
        }

        /// <summary>
        /// Advances the first queued turn by the frame time and returns the euler angles it turned
        /// this frame; nothing turns (zero) when isAdvance is false or the queue is empty. A turn
        /// ends exactly on its degrees and leaves the queue.
        /// </summary>
        public Vector3 update(bool isAdvance)
        {
            if (!isAdvance || actions.Count == 0)
            {
                return Vector3.zero;
            }
            RotateAction action = actions[0];
            float dt = Mathf.Min(Time.deltaTime, action.timeLenth - action.curTime);
            action.curTime += dt;
            if (action.curTime >= action.timeLenth)
            {
                actions.RemoveAt(0);
            }
            return action.axis * (action.angle * dt / action.timeLenth);
        }
    }
}
