/*
 * Runs delay timers in unscaled time from a persistent singleton. AddTimeout queues a task under a
 * random id. Each Update first moves queued tasks into the active set, then ticks every running
 * task with the seconds elapsed since it was created, and fires and removes those whose delay has
 * passed. Pause and Resume shift the deadline by the paused span, and every timer is dropped when
 * the active scene changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxnoTec.Lib.Util
{

    public class TimerManager : MonoSingleton<TimerManager>
    {
        public delegate void OnCompletCallback();

        public delegate void OnTickCallback(float coveredTime);

        private enum TimerType
        {
            Timeout,
            Interval
        }

        private System.Random random;

        /// <summary>
        /// A value type: TryGetValue returns a copy, so any change must be written back into the
        /// dictionary, as Update, Pause and Resume do.
        /// </summary>
        private struct TimeTask
        {
            public readonly float StartTime;

            public float LeadTime;

            public readonly TimerType Type;

            public bool IsPaused;

            public float PausedTime;

            private readonly OnCompletCallback _onCompleteHandler;
            private readonly OnTickCallback _onTickHandler;

            public TimeTask(float leadTime, TimerType type, OnCompletCallback onCompleteHandler, OnTickCallback onTickHandler)
            {
                // Taken when AddTimeout is called, so the delay counts from then, not from when
                // Update moves the task into _tasks.
                StartTime = Time.unscaledTime;
                LeadTime = leadTime;
                Type = type;
                IsPaused = false;
                PausedTime = -1;

                _onCompleteHandler = onCompleteHandler;
                _onTickHandler = onTickHandler;
            }

            public void InvokeComplete()
            {
                if (_onCompleteHandler != null && _onCompleteHandler.GetInvocationList().Length > 0)
                {
                    _onCompleteHandler.Invoke();
                }
            }

            public void InvokeTick(float coveredTime)
            {
                if (_onTickHandler != null && _onTickHandler.GetInvocationList().Length > 0)
                {
                    _onTickHandler.Invoke(coveredTime);
                }
            }
        }

        private Dictionary<uint, TimeTask> _tasks = new Dictionary<uint, TimeTask>();
        /// <summary>
        /// Tasks added during a frame wait here until the next Update, so timers created from a
        /// callback do not change _tasks while it is being enumerated.
        /// </summary>
        private Dictionary<uint, TimeTask> _newTasks = new Dictionary<uint, TimeTask>();

        public override void Awake()
        {
            base.Awake();
            // Only the surviving instance subscribes; a duplicate has already destroyed itself in
            // base.Awake.
            if (this != Instance) return;
            random = new System.Random();
            SceneManager.activeSceneChanged += (prevScene, nextScene) =>
            {
                StopAll();
            };
        }

        public void Update()
        {
            // Добавление новых задач
            foreach (var keyValuePair in _newTasks)
            {
                _tasks.Add(keyValuePair.Key, keyValuePair.Value);
            }
            _newTasks.Clear();

            List<uint> removedTasks = new List<uint>();

            // Loops over a snapshot and re-reads each task, so a callback that stops another timer
            // in this frame keeps that timer from being processed.
            foreach (var keyValuePair in _tasks.ToList())
            {
                TimeTask task;
                if (!_tasks.TryGetValue(keyValuePair.Key, out task)) continue;

                // On resume, the time spent paused is added to LeadTime. Example: a task created
                // at 10 with LeadTime 5 and paused at 12, whose first unpaused Update is at 15,
                // gets LeadTime 8 and so fires at 18.
                if (!task.IsPaused && task.PausedTime > 0)
                {
                    task.LeadTime += Time.unscaledTime - task.PausedTime;
                    task.PausedTime = -1;
                }

                // Interval tasks never take this branch; while not paused they are only ticked.
                if (!task.IsPaused && task.StartTime + task.LeadTime <= Time.unscaledTime && task.Type != TimerType.Interval)
                {
                    task.InvokeComplete();
                    removedTasks.Add(keyValuePair.Key);
                }
                else if (task.IsPaused)
                {
                    continue;
                }
                else
                {
                    // Stores the possibly adjusted task before the tick; the tick value includes
                    // any time spent paused.
                    _tasks[keyValuePair.Key] = task;
                    task.InvokeTick(Time.unscaledTime - task.StartTime);
                }
            }

            foreach (var key in removedTasks)
            {
                _tasks.Remove(key);
            }
        }

        /// <summary>
        /// Создает таймер
        /// </summary>
        /// <param name="leadTime">Задержка срабатывания в секундах</param>
        /// <param name="onCompleteHandler">Действие при срабатывании</param>
        /// <param name="onTickHandler">Действие каждый кадр</param>
        /// <returns>Id созданного таймера</returns>
        public uint AddTimeout(float leadTime, OnCompletCallback onCompleteHandler = null, OnTickCallback onTickHandler = null)
        {
            uint timerId = GenerateTimerId();

            _newTasks.Add(timerId, new TimeTask(leadTime, TimerType.Timeout, onCompleteHandler, onTickHandler));

            return timerId;
        }

        /// <summary>
        /// Останавливает действие таймера
        /// </summary>
        /// <param name="id"></param>
        public bool StopTimer(uint id)
        {
            // Checks the active tasks first, then the queued ones; returns false when the id is in
            // neither.
            return _tasks.Remove(id) || _newTasks.Remove(id);
        }

        /// <summary>
        /// Остановить все действия таймера
        /// </summary>
        public void StopAll()
        {
            _tasks.Clear();
            _newTasks.Clear();
        }

        /// <summary>
        /// Ставит задачу таймера на паузу
        /// </summary>
        /// <param name="id">Идентификатор</param>
        /// <returns></returns>
        public bool Pause(uint id)
        {
            TimeTask task;
            // Pausing a queued task works too, because the flags move with it into _tasks.
            var tasks = _tasks.ContainsKey(id) ? _tasks : _newTasks;
            if (!tasks.TryGetValue(id, out task)) return false;
            
            task.IsPaused = true;
            task.PausedTime = Time.unscaledTime;
            tasks[id] = task;
            return true;
        }

        public bool Resume(uint id)
        {
            TimeTask task;
            var tasks = _tasks.ContainsKey(id) ? _tasks : _newTasks;
            if (!tasks.TryGetValue(id, out task)) return false;

            task.IsPaused = false;
            tasks[id] = task;
            return true;
        }

        private uint GenerateTimerId()
        {
            // Thirty random bits shifted left by two, plus two random low bits, cover the full
            // 32-bit range; e.g. 5 and 3 give 5 << 2 | 3 = 23.
            return (uint)(random.Next(1 << 30) << 2 | random.Next(4));
        }
    }
}
