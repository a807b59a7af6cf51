/*
 * Spins two sets of gear transforms forever in opposite directions, starting when the component
 * starts.
 */
using DG.Tweening;
using UnityEngine;

public class ScreenLock : MonoBehaviour
{
    [SerializeField] private Transform[] _firstGearTransforms;
    [SerializeField] private Transform[] _secondGearTransforms;

    private void Start()
    {
        foreach (var gearTransform in _firstGearTransforms)
        {
            // FastBeyond360 makes the tween turn a full 360 degrees every 3 seconds instead of
            // taking the shortest path, and Ease.Linear with SetLoops(-1) keeps the speed constant
            // forever.
            gearTransform.DOLocalRotate(new Vector3(0, 0, 360), 3, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear).SetLoops(-1);
        }
        
        foreach (var gearTransform in _secondGearTransforms)
        {
            gearTransform.DOLocalRotate(new Vector3(0, 0, -360), 3, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear).SetLoops(-1);
        }
    }
}
