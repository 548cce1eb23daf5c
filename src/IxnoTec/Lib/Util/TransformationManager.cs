/*
 * Animates Transform local positions and scales toward targets over a set number of unscaled
 * seconds, with at most one movement and one scaling task per Transform. Move and Scale put fresh
 * requests in pending tables, or retarget a running task from the object's current value. Each
 * Update merges the pending tables into the active ones, then advances every active task by linear
 * interpolation, reporting progress through optional callbacks. A task is removed before its
 * completion callback runs, so that callback can chain a new request on the same object. Utils
 * adds a Unix-seconds timestamp helper.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxnoTec.Lib.Util
{
    public class TransformationManager : MonoSingleton<TransformationManager>
    {
        #region private

        /// <summary>
        /// StartTime is stamped from Time.unscaledTime when the task is built, not when Update
        /// first processes it. Pending time therefore counts toward the move.
        /// </summary>
        private struct MovementTask
        {
            public readonly Vector2 Start;
            public readonly Vector2 Finish;
            public readonly Transform Obj;
            public readonly float StartTime;
            public readonly float LeadTime;

            public readonly OnCompletCallback OnCompleteHandler;
            public readonly OnMoveCallback OnMoveHandler;

            public MovementTask(Transform obj, Vector2 start, Vector2 finish, float leadTime,
                                OnCompletCallback onCompletCallback, OnMoveCallback onMoveCallback)
            {
                Start = start;
                Finish = finish;
                Obj = obj;

                LeadTime = leadTime;
                StartTime = Time.unscaledTime;

                OnCompleteHandler = onCompletCallback;
                OnMoveHandler = onMoveCallback;
            }
        }


        /// <summary>
        /// This is the scaling counterpart of MovementTask and follows the same timing rule;
        /// Seconds is the duration.
        /// </summary>
        private struct ScalingTask
        {
            public readonly Vector2 Start;
            public readonly Vector2 Finish;
            public readonly Transform Obj;
            public readonly float StartTime;
            public readonly float Seconds;

            public readonly OnCompletCallback OnCompleteHandler;
            public readonly OnScaleCallback OnScaleHandler;

            public ScalingTask(Transform obj, Vector2 start, Vector2 finish, float seconds, OnCompletCallback onCompletCallback, OnScaleCallback onScaleCallback)
            {
                Start = start;
                Finish = finish;
                Obj = obj;
                Seconds = seconds;
                StartTime = Time.unscaledTime;

                OnCompleteHandler = onCompletCallback;
                OnScaleHandler = onScaleCallback;
            }
        }

        /// <summary>
        /// A task finishes once its elapsed fraction reaches 1 - 0.00001, which absorbs float error
        /// from the division.
        /// </summary>
        private const float ALLOWABLE_ERROR = 0.00001f;

        /// <summary>
        /// Holds the active tasks advanced each Update, keyed by Transform so that an object has at
        /// most one movement.
        /// </summary>
        private readonly Dictionary<Transform, MovementTask> _movebleObjects =
            new Dictionary<Transform, MovementTask>();

        private readonly Dictionary<Transform, ScalingTask> _scalableObjects =
            new Dictionary<Transform, ScalingTask>();


        /// <summary>
        /// Requests for objects that are not active wait here until the next merge. A second
        /// request made before that merge overwrites the first.
        /// </summary>
        private readonly Dictionary<Transform, MovementTask> _newMovebleObjects =
            new Dictionary<Transform, MovementTask>();

        private readonly Dictionary<Transform, ScalingTask> _newScalableObjects =
            new Dictionary<Transform, ScalingTask>();

        #endregion

        #region public 

        public delegate void OnCompletCallback();
        /// <summary>
        /// The argument is elapsed time divided by duration, not a distance. It is not clamped, so
        /// it can exceed 1 on the final frame.
        /// </summary>
        public delegate void OnMoveCallback(float coveredDistance);
        public delegate void OnScaleCallback(float coveredDistance);

        public override void Awake()
        {
            base.Awake();
            // Extra instances return after base setup, so only the singleton subscribes. On a
            // scene change, active tasks are dropped but pending requests are kept and start on
            // the next Update.
            if (this != Instance) return;

            SceneManager.activeSceneChanged += (prevScene, nextScene) =>
            {
                StopAllMoves();
                StopAllScales();
            };
        }

        public void Update()
        {
            // Movement is advanced before scaling on each frame.
            MoveAll();
            ScaleAll();
        }

        public void Move(Transform obj, Vector2 start, Vector2 finish, float leadTime,
                         OnCompletCallback onCompletCallback = null, OnMoveCallback onMoveCallback = null)
        {
            // Retargeting an active object ignores start and restarts the clock from the current
            // localPosition. For example, a half-done move redirected with leadTime 0.5 travels
            // from wherever the object stands to the new finish in 0.5 s.
            if (_movebleObjects.ContainsKey(obj))
            {
                var task = new MovementTask(obj, obj.localPosition, finish, leadTime, onCompletCallback, onMoveCallback);

                _movebleObjects[obj] = task;
            }
            else
            {
                _newMovebleObjects[obj] = new MovementTask(obj, start, finish, leadTime, onCompletCallback, onMoveCallback);
            }
        }

        public void Scale(Transform obj, Vector2 start, Vector2 finish, float leadTime,
                          OnCompletCallback onCompletCallback = null, OnScaleCallback onScaleCallback = null)
        {
            // Follows the same rule as Move: an active object restarts from its current
            // localScale, and the start argument is ignored.
            if (_scalableObjects.ContainsKey(obj))
            {
                var task = new ScalingTask(obj, obj.localScale, finish, leadTime, onCompletCallback, onScaleCallback);

                _scalableObjects[obj] = task;
            }
            else
            {
                _newScalableObjects[obj] = new ScalingTask(obj, start, finish, leadTime, onCompletCallback, onScaleCallback);
            }
        }

        /// <summary>
        /// Drops active moves without calling their completion callbacks or resetting positions;
        /// pending requests are untouched.
        /// </summary>
        public void StopAllMoves()
        {
            _movebleObjects.Clear();
        }

        public void StopAllScales()
        {
            _scalableObjects.Clear();
        }
        #endregion

        #region private

        private void MoveAll()
        {
            // Merging first lets requests made since the last frame start moving in this pass.
            foreach (KeyValuePair<Transform, MovementTask> t in _newMovebleObjects)
            {
                _movebleObjects.Add(t.Key, t.Value);
            }
            _newMovebleObjects.Clear();

            // Iterating a snapshot lets callbacks add, replace or remove tasks mid-loop. The
            // ContainsKey check skips tasks removed earlier in the same pass.
            foreach (KeyValuePair<Transform, MovementTask> task in _movebleObjects.ToList())
            {
                if (!_movebleObjects.ContainsKey(task.Key)) continue;

                // For example, a leadTime of 0.5 with 0.25 s elapsed gives 0.5, which is halfway.
                // Vector3.Lerp clamps this value to [0,1], so the object never overshoots.
                float coveredDistance = (Time.unscaledTime - task.Value.StartTime) / task.Value.LeadTime;

                // The positions are 2D, so the interpolated localPosition gets a z of 0.
                task.Value.Obj.transform.localPosition = Vector3.Lerp(task.Value.Start, task.Value.Finish, coveredDistance);

                if (task.Value.OnMoveHandler != null && task.Value.OnMoveHandler.GetInvocationList().Length > 0)
                {
                    task.Value.OnMoveHandler(coveredDistance);
                }

                if (1 - coveredDistance <= ALLOWABLE_ERROR)
                {
                    // Snaps exactly to Finish, then removes the task before the callback runs. A
                    // Move issued from the callback for the same object is therefore queued as a
                    // fresh pending request.
                    task.Value.Obj.localPosition = task.Value.Finish;
                    _movebleObjects.Remove(task.Key);

                    if (task.Value.OnCompleteHandler != null && task.Value.OnCompleteHandler.GetInvocationList().Length > 0)
                    {
                        task.Value.OnCompleteHandler();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors MoveAll but has no final snap. The last frame relies on the clamped Lerp, which
        /// lands on Finish or within the tolerance of it.
        /// </summary>
        private void ScaleAll()
        {
            foreach (KeyValuePair<Transform, ScalingTask> t in _newScalableObjects)
            {
                _scalableObjects.Add(t.Key, t.Value);
            }
            _newScalableObjects.Clear();

            foreach (KeyValuePair<Transform, ScalingTask> task in _scalableObjects.ToList())
            {
                if (!_scalableObjects.ContainsKey(task.Key)) continue;

                float coveredDistance = (Time.unscaledTime - task.Value.StartTime) / task.Value.Seconds;

                task.Value.Obj.localScale = Vector3.Lerp(task.Value.Start, task.Value.Finish, coveredDistance);

                if (task.Value.OnScaleHandler != null && task.Value.OnScaleHandler.GetInvocationList().Length > 0)
                {
                    task.Value.OnScaleHandler(coveredDistance);
                }

                if (1 - coveredDistance <= ALLOWABLE_ERROR)
                {
                    _scalableObjects.Remove(task.Key);

                    if (task.Value.OnCompleteHandler != null && task.Value.OnCompleteHandler.GetInvocationList().Length > 0)
                    {
                        task.Value.OnCompleteHandler();
                    }
                }
            }
        }
        #endregion
    }

    public static class Utils
    {
        /// <summary>
        /// Returns whole seconds since the Unix epoch in UTC. Convert.ToInt64 rounds the fractional
        /// seconds to the nearest integer instead of truncating them.
        /// </summary>
        public static long GetCurrentTimestamp()
        {
            System.DateTime NowDateTime = System.DateTime.UtcNow;
            System.DateTime AnyDateTime = new System.DateTime(1970, 1, 1);

            return System.Convert.ToInt64(NowDateTime.Subtract(AnyDateTime).TotalSeconds);
        }
    }
}
