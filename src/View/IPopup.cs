using System;
using UnityEngine;

namespace Velterel.View
{
    /// <summary>
    /// The component on a popup prefab that PopupSystem shows; the popup calls onFinish with its
    /// result when it has closed.
    /// </summary>
    public interface IPopup
    {
        void Show(Transform gamePopupsRoot, Action<object> onFinish, object extraData);
    }
}
