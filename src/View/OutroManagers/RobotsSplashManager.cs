/*
 * Plays the robots mini-game splash. After 0.7 s a smoke bone animation appears under the root and
 * removes itself when it completes. Meanwhile a lightning mesh is redrawn along random paths every
 * 0.1 s for about 0.9 s, shown once more in a smaller form, then destroyed. Play starts both as
 * coroutines on the supplied MonoBehaviour. The lightning's start point is derived from the bonus
 * panel layout and the progress value. The armature list is shared with the caller.
 */
using System.Collections;
using UnityEngine;
using Velterel.Constants;
using Velterel.View.Utils;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;

namespace Velterel.View.OutroManagers
{
    public class RobotsSplashManager
    {
        private static Color ColorWhite = ColorUtil.FromHex("f9f8fd", 255);
        private static Color ColorBlue = ColorUtil.FromHex("230dff", 255);

        private Transform _rootTransform;
        private MonoBehaviour _monoBehaviour;
        private string _letterOrName;
        private int _progress;
        /// <summary>
        /// The constructor replaces this list with the caller's, so smoke armatures added here show
        /// up in the owner's list.
        /// </summary>
        private System.Collections.Generic.List<Biz.cylaVik.DragonBones_v_ColoredMeshes.Armature> _armatures = new System.Collections.Generic.List<Biz.cylaVik.DragonBones_v_ColoredMeshes.Armature>();

        public RobotsSplashManager(Transform rootTransform, System.Collections.Generic.List<Biz.cylaVik.DragonBones_v_ColoredMeshes.Armature> armatures, MonoBehaviour monoBehaviour)
        {
            _rootTransform = rootTransform;
            _armatures = armatures;
            _monoBehaviour = monoBehaviour;
        }

        public void Play(string letterOrName, int progress)
        {
            _letterOrName = letterOrName;
            _progress = progress;
            _monoBehaviour.StartCoroutine(PlaySmokeCoroutine());
            _monoBehaviour.StartCoroutine(PlayElectricityCoroutine());
        }

        private IEnumerator PlaySmokeCoroutine()
        {
            yield return new WaitForSeconds(0.7f);
            Armature armature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.OutroDirectory + "Smoke/", BoneAnimations.Names.OutroSmoke, false, false);
            armature.Display.UnityTransform.SetParent(_rootTransform, false);
            armature.Display.UnityTransform.localPosition = new Vector3(1f, 0f, -2f);
            // OutroView walks this shared list on destroy and removes each armature from the
            // WorldClock. That covers smoke that has not completed yet.
            _armatures.Add(armature);
            string animationName = BoneAnimations.MetaData.GetFor(BoneAnimations.Names.OutroSmoke).BaseAnimationName;
            armature.GoFirstFrame(animationName);
            armature.Animation.GotoAndPlay(animationName, -1f, -1f, 1f, 0u, null, "sameLayerAndGroup", true, true, true);
            // On completion the armature leaves the shared list and the world clock before its
            // GameObject is destroyed, so nothing keeps a reference to the destroyed object.
            armature.Animation.OnComplete = () => 
            {
                _armatures.Remove(armature);
                WorldClock.Clock.Remove(armature);
                Object.Destroy(armature.Display.UnityTransform.gameObject); 
            };
        }

        private IEnumerator PlayElectricityCoroutine()
        {
            float y = GetYFor(_progress);
            float x = GetX();
            // The average steps are a tenth of half the view. Horizontal steps lead toward the
            // left, because the paths use -averageStepX. The vertical ones split the distance from
            // y to the top edge and from y to the bottom edge.
            float averageStepX = ViewValues.ViewWidthHalf / 10f;
            float averageTopStepY = (ViewValues.ViewHeightHalf - y) / 10f;
            float averageBottomStepY = (y + ViewValues.ViewHeightHalf) / 10f;
            Mesh mesh;
            GameObject electricity = CreateElectricity(out mesh);
            float startTime = Time.time;
            // The mesh is redrawn with fresh random paths while less than 0.9 s has passed. That
            // gives about nine large frames, depending on frame timing.
            while (Time.time < startTime + 0.9f)
            {
                ChangeElectricityMesh(mesh, x, y, averageStepX, averageTopStepY, averageBottomStepY, true);
                yield return new WaitForSeconds(0.1f);
            }
            // A last small frame uses 5-point main paths and no branches. It stays for 0.1 s
            // before the container is destroyed.
            ChangeElectricityMesh(mesh, x, y, averageStepX, averageTopStepY, averageBottomStepY, false);
            yield return new WaitForSeconds(0.1f);
            Object.Destroy(electricity);
        }

        private float GetYFor(int progress)
        {
            // Progress counts slots from the bottom. Progress 5 gives index 0, so y is half the
            // height minus Offset.y. Progress 3 gives index 2, which is two slot pitches (a
            // diameter plus GapY) lower.
            int indexFromBottom = 5 - progress;
            return ViewValues.ViewHeightHalf -
                                    Components.BonusPanelConstants.BonusPanelValues.Offset.y -
                                    indexFromBottom * (2 * Components.BonusPanelConstants.BonusPanelValues.RadiusExternal + Components.BonusPanelConstants.BonusPanelValues.GapY);
        }

        private float GetX()
        {
            // The lightning starts at the panel's horizontal offset from the right edge of the
            // view.
            return ViewValues.ViewWidthHalf - Components.BonusPanelConstants.BonusPanelValues.Offset.x;
        }

        private GameObject CreateElectricity(out Mesh mesh)
        {
            // The mesh starts empty and is passed back through the out parameter. The coroutine
            // refills it in place each frame with ChangeElectricityMesh.
            GameObject container = new GameObject("Electricity");
            container.transform.SetParent(_rootTransform, false);
            container.transform.localPosition = new Vector3(0f, 0f, -1.2f);
            mesh = new Mesh();
            container.AddComponent<MeshRenderer>().sharedMaterial = CustomMaterials.OnlyVerticesColorMaterial;
            container.AddComponent<MeshFilter>().mesh = mesh;
            return container;
        }

        private void ChangeElectricityMesh(Mesh mesh, float x, float y, float averageStepX, float averageTopStepY, float averageBottomStepY, bool big)
        {
            // Clearing first makes each call replace the previous frame's geometry instead of
            // adding to it.
            mesh.Clear();
            MeshUtil.MetaMesh metaMesh = new MeshUtil.MetaMesh();
            System.Collections.Generic.List<System.Collections.Generic.List<Vector3>> pathes = new System.Collections.Generic.List<System.Collections.Generic.List<Vector3>>();
            // Two main paths leave (x, y): one drifts upward by the top step and one downward by
            // the bottom step. Both use a small opposing regress step.
            System.Collections.Generic.List<Vector3> pathFromCenterUp = GeneratePath(x, y, big ? 9 : 5, -averageStepX, 0.2f, averageTopStepY, -0.3f);
            pathes.Add(pathFromCenterUp);
            System.Collections.Generic.List<Vector3> pathFromCenterDown = GeneratePath(x, y, big ? 9 : 5, -averageStepX, 0.2f, -averageBottomStepY, 0.3f);
            pathes.Add(pathFromCenterDown);
            // The branches start at points 3, 7 and 8 of the main paths. These exist only because
            // big paths have 9 points; the 5-point paths stop at index 4.
            if (big)
            {
                pathes.Add(GeneratePath(pathFromCenterUp[8].x, pathFromCenterUp[8].y, 5, -averageStepX, -0.2f, -averageTopStepY, -0.5f));
                pathes.Add(GeneratePath(pathFromCenterUp[7].x, pathFromCenterUp[7].y, 5, -averageStepX * 0.6f, -0.2f, -averageTopStepY, -0.5f));
                pathes.Add(GeneratePath(pathFromCenterUp[3].x, pathFromCenterUp[3].y, 5, -averageStepX, 0.2f, -averageTopStepY, -0.5f));
                pathes.Add(GeneratePath(pathFromCenterDown[8].x, pathFromCenterDown[8].y, 5, -averageStepX, -0.2f, averageTopStepY, 0.5f));
                pathes.Add(GeneratePath(pathFromCenterDown[7].x, pathFromCenterDown[7].y, 5, -averageStepX * 0.6f, -0.2f, averageTopStepY, 0.5f));
                pathes.Add(GeneratePath(pathFromCenterDown[3].x, pathFromCenterDown[3].y, 5, -averageStepX * 0.3f, 0.2f, averageTopStepY, -0.5f));
            }
            ApplyPathes(metaMesh, pathes);
            MeshUtil.ApplyFor(mesh, metaMesh);
        }

        private System.Collections.Generic.List<Vector3> GeneratePath(float x, float y, int points, float mainStepX, float regressStepX,
            float mainStepY, float regressStepY)
        {
            System.Collections.Generic.List<Vector3> ordered = new System.Collections.Generic.List<Vector3>();
            // The path starts at (x, y). Each later point is the previous one plus one random step
            // per axis, so `points` gives that many vertices and points - 1 segments.
            ordered.Add(new Vector3(x, y));
            for (int i = 1; i < points; i++)
            {
                float nextStepX = GenerateStep(mainStepX, regressStepX);
                float nextStepY = GenerateStep(mainStepY, regressStepY);
                ordered.Add(ordered[i - 1] + new Vector3(nextStepX, nextStepY));
            }
            return ordered;
        }

        /// <summary>
        /// The first Random.value draw returns the regress step 25% of the time. Otherwise a
        /// second, independent draw picks a shortened or lengthened main step, 37.5% each. For
        /// example, main -1 with regress 0.2 gives 0.2, -0.725 or -1.325.
        /// </summary>
        private float GenerateStep(float mainStep, float regressStep)
        {
            if (Random.value <= 0.25f)
            {
                return regressStep;
            }
            if (Random.value <= 0.5f)
            {
                return (mainStep * 0.7f - regressStep / 8f);
            }
            return mainStep * 1.3f - regressStep / 8f;
        }

        private void ApplyPathes(MeshUtil.MetaMesh metaMesh, System.Collections.Generic.List<System.Collections.Generic.List<Vector3>> pathes)
        {
            // In the first pass every segment of every path becomes a wide blue line, 0.3 thick.
            foreach (System.Collections.Generic.List<Vector3> path in pathes)
            {
                for (int i = 0; i < path.Count - 1; i++)
                {
                    MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, path[i],
                        path[i + 1], 0.3f, ColorBlue, true, 12);
                }
            }

            // The thin white lines, 0.1 thick, are appended after all the blue ones. Each white
            // core follows its blue band and comes later in the mesh data.
            foreach (System.Collections.Generic.List<Vector3> path in pathes)
            {
                for (int i = 0; i < path.Count - 1; i++)
                {
                    MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, path[i],
                        path[i + 1], 0.1f, ColorWhite, true, 6);
                }
            }
        }


    }
}
