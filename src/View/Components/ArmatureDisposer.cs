using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using UnityEngine;

namespace Velterel.View.Components
{
    /// <summary>
    /// Ties an armature's lifetime to its display object: when the object is destroyed, the
    /// armature leaves the shared clock.
    /// </summary>
    public class ArmatureDisposer : MonoBehaviour
    {
        private Armature _armature;

        public void Init(Armature armature)
        {
            _armature = armature;
        }

        private void OnDestroy()
        {
            if (_armature != null)
            {
                WorldClock.Clock.Remove(_armature);
            }
        }
    }
}
