// This file contains Testing app main Context/ Root and his commands
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View;
using Velterel.View.Utils;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;


namespace Testing
{
    public class TestingAppContext : MVCSContext
    {
        public TestingAppContext(MonoBehaviour view) : base(view)
        {
        }

        /// <summary>
        /// Registers all three binding groups. Once() on the START command means the setup below
        /// runs a single time per context.
        /// </summary>
        protected override void mapBindings()
        {
            MapInjectionBindings();
            MapMediationBindings();
            MapCommandBindings();
        }

        private void MapInjectionBindings()
        {
            // ToSingleton gives the start command and every other consumer one shared SoundService
            // instance.
            injectionBinder.Bind<ISoundService>().To<SoundService>().ToSingleton();
        }

        private void MapMediationBindings()
        {
            // Each TracingView that appears under this context gets a TracingMediator.
            mediationBinder.Bind<TracingView>().To<TracingMediator>();
        }

        private void MapCommandBindings()
        {
            commandBinder.Bind(ContextEvent.START).To<TestingStartCommand>().Once();
        }
    }

    public class TestingAppContextView : ContextView
    {
        /// <summary>
        /// Set in the Unity inspector; the start command parents the tracing view under it.
        /// </summary>
        [SerializeField] private Transform _transformRoot;
        public Transform Root
        {
            get { return _transformRoot; }
        }

        private void Start()
        {
            // Hands this GameObject to the context as its view, and the start command reads it
            // back through CONTEXT_VIEW.
            context = new TestingAppContext(this);
        }
    }

    public class TestingStartCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)] public GameObject ContextView { get; set; }
        [Inject] public ISoundService SoundService { get; set; }

        public override void Execute()
        {
            SoundService.Init();
            // The injected GameObject is this context's root object, which carries the
            // TestingAppContextView holding Root.
            TestingAppContextView contextView = ContextView.GetComponent<TestingAppContextView>();
            ViewUtil.Instantinate<TracingView>(GamePrefabPathes.MiniGames.GetFor(MiniGame.Tracing), contextView.Root, false);
        }
    }
}
