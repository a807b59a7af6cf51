using UnityEngine;
using UnityEngine.UI;
using Velterel.View.Utils;

namespace Velterel.View.Components
{
    /// <summary>
    /// Button that bumps when pressed; BumpPress presses it from code as a tap would.
    /// </summary>
    public class BumpButton : Button
    {
        /// <summary>
        /// Bumps the button and calls its click listeners. A button that is not interactable
        /// ignores the press unless force is set.
        /// </summary>
        public void BumpPress(bool force = false)
        {
            if (!force && !IsInteractable())
            {
                return;
            }
            TweensUtil.DoBump(transform);
            onClick.Invoke();
        }
    }
}
