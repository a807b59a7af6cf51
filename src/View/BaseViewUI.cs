/*
 * Abstract base for screen UI views, whose StartWith hook does nothing unless a subclass overrides
 * it.
 */
using UnityEngine;
using strange.extensions.mediation.impl;


namespace Velterel.View
{
    public abstract class BaseViewUI : EventView
    {
        protected BaseViewUI() { }

        public virtual void StartWith(object parameters)
        {
        }
    }
}
