/*
 * Puts a full-view quad under the given root and fades its color through FadingUtil, using the
 * supplied MonoBehaviour to run the fade. FadeIn must run before FadeOut, because FadeOut fades
 * the mesh that FadeIn creates and stores.
 */
using UnityEngine;
using Velterel.View.Utils;
using Velterel.Constants;

namespace Velterel.View.OutroManagers
{
    public class BackgroundManager
    {
        private Transform _rootTransform;
        private MonoBehaviour _monoBehaviour;
        private Mesh _mesh;

        public BackgroundManager(Transform rootTransform, MonoBehaviour monoBehaviour)
        {
            _rootTransform = rootTransform;
            _monoBehaviour = monoBehaviour;
        }

        public void FadeIn()
        {
            GameObject backgroundObject = ViewUtil.CreateQuadWith("Back", ColorUtil.FromHex("305164", 0), ViewValues.ViewWidth, ViewValues.ViewHeight, new Vector2(0.5f, 0.5f));
            backgroundObject.transform.SetParent(_rootTransform, false);
            // Local z of -1 keeps the quad at a different depth from the other outro pieces, which
            // sit at -1.2, -2 and -3.
            backgroundObject.transform.localPosition = new Vector3(0f, 0f, -1f);
            _mesh = backgroundObject.GetComponent<MeshFilter>().mesh;
            FadingUtil.FadeMesh(_mesh, _monoBehaviour, ColorUtil.FromHex("305164", 0), ColorUtil.FromHex("305164", 178), 0.3f, null, 0f, 0f);
        }

        public void FadeOut(System.Action OnFinish)
        {
            // This is the reverse of FadeIn's fade, from alpha 178 to 0 over 0.3 seconds. OnFinish
            // is handed to FadingUtil, and the quad is not destroyed here.
            FadingUtil.FadeMesh(_mesh, _monoBehaviour, ColorUtil.FromHex("305164", 178), ColorUtil.FromHex("305164", 0), 0.3f, OnFinish, 0f, 0f);
        }
    }
}
