/*
 * Places a ruler and three pencils under the root transform given to the constructor. Positions
 * are taken from ViewValues.ViewWidthHalf: the ruler and two pencils from the left, the long
 * pencil from the right. CreateDecorations builds them, and each call adds another full set. Every
 * decoration gets a BoxCollider2D and a TouchDispatcher whose OnTouched handler disables the
 * dispatcher and runs a DOTween animation. The ruler and long pencil re-enable it when their tween
 * completes, so they react again; the two small pencils never do, so each reacts once.
 */
using DG.Tweening;
using Velterel.Constants;
using Velterel.View.Components;
using Velterel.View.TracingConstants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.TracingManagers
{
    public class DecorationManager
    {
        private Transform _transformRoot;

        public DecorationManager(Transform transformRoot)
        {
            _transformRoot = transformRoot;
        }

        public void CreateDecorations()
        {
            CreateRuler();
            CreatePencils();
        }

        private void CreateRuler()
        {
            GameObject ruler = RulerViewUtil.CreateRuler();
            ruler.transform.SetParent(_transformRoot, false);
            // With a ViewWidthHalf of 8, for instance, x is -8.3, so the ruler sits 0.3 units past
            // the left half-width.
            ruler.transform.localPosition = new Vector3(-ViewValues.ViewWidthHalf - 0.3f, 3f, 14f);
            ruler.transform.localEulerAngles = new Vector3(0f, 0f, 16f);
            ActivateRulerAbility(ruler);
        }

        private void CreatePencils()
        {
            GameObject pencil1 = PencilViewUtil.CreatePencil(
                ColorUtil.FromHex("90eff1"), 
                ColorUtil.FromHex("3fcff4"), 
                new Vector3(0.1f, 0f));
            pencil1.transform.SetParent(_transformRoot, false);
            pencil1.transform.localPosition = new Vector3(-ViewValues.ViewWidthHalf + 2.4f, -3.5f, 13f);
            pencil1.transform.localEulerAngles = new Vector3(0f, 0f, 290f);
            ActivatePencilJumpAbility(pencil1);
            
            GameObject pencil2 = PencilViewUtil.CreatePencil(
                ColorUtil.FromHex("12cf57"), 
                ColorUtil.FromHex("00a05a"), 
                new Vector3(-0.1f, 0f));
            pencil2.transform.SetParent(_transformRoot, false);
            pencil2.transform.localPosition = new Vector3(-ViewValues.ViewWidthHalf + 4f, -4.5f, 13f);
            pencil2.transform.localEulerAngles = new Vector3(0f, 0f, 105f);
            ActivatePencilJumpAbility(pencil2);
            
            GameObject pencil3 = ViewUtil.CreateSimpleMesh("LongPencil", 
                MeshPathes.Tracing.LongPencil, _transformRoot);
            pencil3.transform.localPosition = new Vector3(ViewValues.ViewWidthHalf - 1.2f, 0.5f, 14f);
            pencil3.transform.localEulerAngles = new Vector3(0f, 0f, 26f);
            ActivateLongPencilJumpAbility(pencil3);
        }

        private void ActivatePencilJumpAbility(GameObject go)
        {
            go.AddComponent<BoxCollider2D>();
            TouchDispatcher touchDispatcher = go.AddComponent<TouchDispatcher>();
            touchDispatcher.OnTouched = delegate
            {
                // Turned off first so further taps cannot start overlapping tweens; nothing turns
                // it back on for these pencils.
                touchDispatcher.enabled = false;
                Transform pencil = go.transform;
                TweensUtil.DoBump(pencil, 
                    () =>
                    {
                        // Targets come from the world position read when this callback runs. X
                        // moves linearly and Y with OutQuad over the same 0.6 s, so the path
                        // bends.
                        pencil.DOLocalMoveX(pencil.position.x - 8f, 0.6f)
                            .SetEase(Ease.Linear);
                        pencil.DOLocalMoveY(pencil.position.y + 4f, 0.6f)
                            .SetEase(Ease.OutQuad);
                        pencil.DOLocalRotate(new Vector3(0f, 0f, pencil.localEulerAngles.z + 60f), 0.6f,
                            RotateMode.LocalAxisAdd);
                    }, 0f, 0f);
            };
        }

        private void ActivateLongPencilJumpAbility(GameObject go)
        {
            go.AddComponent<BoxCollider2D>();
            TouchDispatcher touchDispatcher = go.AddComponent<TouchDispatcher>();
            touchDispatcher.OnTouched = delegate
            {
                touchDispatcher.enabled = false;
                Transform pencil = go.transform;
                // Punches the Y scale by 0.2 for 1 s with 5 vibrations and no elasticity. The tap
                // is accepted again only once this completes.
                pencil.DOPunchScale(new Vector3(0f, 0.2f, 0f), 1f, 5, 0f)
                    .OnComplete(delegate
                    {
                        touchDispatcher.enabled = true;
                    });
            };
        }

        private void ActivateRulerAbility(GameObject go)
        {
            go.AddComponent<BoxCollider2D>();
            // Reading MeshFilter.mesh gives this object its own mesh instance, so recoloring in
            // the update below touches only this ruler.
            Mesh mesh = go.GetComponent<MeshFilter>().mesh;
            TouchDispatcher touchDispatcher = go.AddComponent<TouchDispatcher>();
            touchDispatcher.OnTouched = delegate
            {
                float time = Time.time;
                touchDispatcher.enabled = false;
                Transform ruler = go.transform;
                ruler.DOPunchRotation(new Vector3(0f, 0f, 10f), 1f, 5, 1f)
                    .OnComplete(delegate
                    {
                        touchDispatcher.enabled = true;
                    })
                    .OnUpdate(delegate
                    {
                        // The elapsed time since the tap drives val: it rises from 0 to 1 at 0.5 s
                        // and falls back to 0 at 1 s. It then stays 0 because the elapsed time is
                        // clamped. At 0.25 s, for example, it is 0.5, halfway to white.
                        float val = Mathf.PingPong(Mathf.Clamp01(Time.time - time) * 2f, 1f);
                        Color c = Color.Lerp(RulerViewUtil.ColorSecond, Color.white, val);
                        Color c2 = Color.Lerp(RulerViewUtil.ColorSegment, Color.white, val);
                        RulerViewUtil.UpdrateRulerMesh(mesh, c, c2);
                    });
            };
        }
    }
}
