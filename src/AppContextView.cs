/*
 * Scene component that creates the app's Strange context in Start and exposes a root transform
 * assigned in the inspector.
 */
using strange.extensions.context.impl;
using UnityEngine;

namespace Velterel 
{
    public class AppContextView : ContextView 
    {
        [SerializeField] private Transform _transformRoot;

        public Transform Root => _transformRoot;

        private void Start()
        {
            context = new AppContext(this);
        }
    }
}
