/*
 * Passes the restore-purchases button click on to OnRestorePurchasesClicked, which does nothing
 * until a handler is assigned.
 */
using System;
using UnityEngine;

namespace Velterel.View.OptionsSubviews
{
    public class MoreSubview : MonoBehaviour
    {
        public Action OnRestorePurchasesClicked = () => {};

        public void OnRestorePurchasesClick()
        {
            OnRestorePurchasesClicked();
        }
    }
}
