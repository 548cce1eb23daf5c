/*
 * Base of every tutorial part. Show makes the part's object visible and puts the part in Showing;
 * the part calls InvokeShowEnd once its show animation is over, which puts it in Waiting. Hide
 * hides the object and puts the part back in Disabled; InvokeHideEnd reports the finished hide
 * through OnHideEnd, whose handlers run once and are then cleared.
 */
using System;
using UnityEngine;

namespace IxnoTec.Tutorial
{
    public abstract class AbstractTutorialPart : MonoBehaviour
    {
        public enum PartState
        {
            Disabled,
            Showing,
            Waiting
        }

        public event Action OnHideEnd;

        private PartState _state = PartState.Disabled;

        public virtual void Awake()
        {
        }

        public virtual void Show()
        {
            _state = PartState.Showing;
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            _state = PartState.Disabled;
            gameObject.SetActive(false);
        }

        public PartState GetState()
        {
            return _state;
        }

        protected void InvokeShowEnd()
        {
            _state = PartState.Waiting;
        }

        protected void InvokeHideEnd()
        {
            _state = PartState.Disabled;
            Action handlers = OnHideEnd;
            OnHideEnd = null;
            if (handlers != null)
            {
                handlers();
            }
        }
    }
}
