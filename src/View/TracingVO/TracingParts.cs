/*
 * Serializable containers that let Unity store a Part as a list of SubParts, and each SubPart as a
 * list of point GameObjects, exposed through getter-only properties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Velterel.View.TracingVO
{
    [System.Serializable]
    public class Part
    {
        [SerializeField] private List<SubPart> _subParts;

        public List<SubPart> SubParts
        {
            get => _subParts;
        }
    }
	
	[System.Serializable]
    public class SubPart
    {
        [SerializeField] private List<GameObject> _points;

        public List<GameObject> Points
        {
            get => _points;
        }
    }
}
