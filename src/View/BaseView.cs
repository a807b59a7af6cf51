/*
 * Abstract base for screen views. Its StartWith receives the matching UI view and start
 * parameters, and does nothing unless a subclass overrides it.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace Velterel.View
{
    public abstract class BaseView : EventView
    {
        protected BaseView() { }

        public virtual void StartWith(BaseViewUI viewUI, object parameters)
        {
            
        }

        
    }
}
