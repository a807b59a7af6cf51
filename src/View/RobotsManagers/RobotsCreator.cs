/*
 * Builds one robot armature per name in RobotsValues.RobotsNames, parents each under the given
 * root transform, and gives each an invisible touch quad with a MeshCollider and a
 * TouchDispatcher. The armatures and dispatchers are appended to the caller's two lists in the
 * same order. Index i in both lists therefore refers to the same robot, and that order matches
 * RobotsValues.RobotsNames.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Velterel.Constants;
using Velterel.View.Components;
using Velterel.View.RobotsConstants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.RobotsManagers
{
    public class RobotsCreator
    {
        private Transform _transformRoot;

        public RobotsCreator(Transform transformRoot)
        {
            _transformRoot = transformRoot;
        }

        public void CreateRobots(System.Collections.Generic.List<Armature> robotsArmatures, System.Collections.Generic.List<TouchDispatcher> robotsTouchDispatchers)
        {
            for (int i = 0; i < RobotsValues.RobotsNames.Length; i++)
            {
                string name = RobotsValues.RobotsNames[i];
                Armature armature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.RobotsDirectory + name + "/", name, true, false);
                // Passing false keeps the armature's local position, rotation and scale instead of
                // adjusting them to preserve its world pose under the new parent.
                armature.Display.UnityTransform.SetParent(_transformRoot, false);
                AddTouch(armature, name, robotsTouchDispatchers);
                robotsArmatures.Add(armature);
            }
        }

        private void AddTouch(Armature armature, string name, System.Collections.Generic.List<TouchDispatcher> robotsTouchDispatchers)
        {
            Bounds bounds = armature.GetLocalBounds();
            // Invisible quad covering the armature's local bounds, anchored at its bottom-left, so
            // taps anywhere on the robot register.
            GameObject touch = ViewUtil.CreateQuadWith("Touch for " + name, Color.clear, bounds.size.x, bounds.size.y, new Vector2(0, 1));
            // The collider reuses the quad's own mesh, so touches register over exactly the
            // visible quad area.
            touch.AddComponent<MeshCollider>().sharedMesh = touch.GetComponent<MeshFilter>().mesh;
            touch.transform.SetParent(armature.Display.UnityTransform, false);
            touch.transform.localPosition = new Vector3(bounds.min.x, bounds.min.y, 2f);
    
            TouchDispatcher dispatcher = touch.AddComponent<TouchDispatcher>();
            // The armature name is the dispatcher's payload, and RobotsManager uses it to look up
            // which robot was touched.
            dispatcher.SetData(armature.Name);
            robotsTouchDispatchers.Add(dispatcher);
        }
    }
}
