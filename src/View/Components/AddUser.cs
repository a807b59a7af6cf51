/*
 * Exposes a button click as OnAddClicked, which defaults to an empty delegate so it can be invoked
 * with no subscribers.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using Velterel.View.Utils;

namespace Velterel.View.Components
{
    public class AddUser : MonoBehaviour
    {
        public Action OnAddClicked = () => { };

        public void OnAddClick()
        {
            OnAddClicked();
        }
    }
}
