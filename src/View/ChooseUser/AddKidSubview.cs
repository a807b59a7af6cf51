/*
 * Collects a child's name and age in stages: a name of at least two characters reveals the accept
 * button, accepting reveals the age toggles, and choosing an age reveals the confirm button, which
 * reports the name and age through OnAccepted. Cancelling by button or the Escape key raises
 * OnCanceled instead. Finishing text entry with a valid name presses accept by itself after half a
 * second. Reset hides every stage and clears the inputs, and the owning screen calls it before
 * showing the form.
 */
namespace Velterel.View.ChooseUser
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
	using Velterel.View.Components;
    using Velterel.View.Utils;

    public class AddKidSubview : FadingSubview
    {
		[SerializeField] List<Toggle> _togglesAge;
		[SerializeField] InputField _inputFieldName;
		[SerializeField] BumpButton _buttonAccept;
		[SerializeField] BumpButton _buttonConfirm;
        [SerializeField] GameObject _gameObjectAge;

        /// <summary>
        /// Set once any age toggle is on and cleared only by Reset, so after the name is edited and
        /// accept pressed again the confirm button reappears at once.
        /// </summary>
        public bool _ageSelected = false;
        /// <summary>
        /// Names of zero or one character hide the accept button, the confirm button and the age
        /// block.
        /// </summary>
        static int MinNameLength = 2;

        public Action OnCanceled = () => {};
        public Action<string, int> OnAccepted = (name, age) => {};

        public void OnCancelClick()
        {
            OnCanceled();
        }

        public void OnTextInput()
        {
            ReactOnTextChanged();
        }

        public void OnTextInputEnd()
        {
            ReactOnTextChanged();
            ReactOnTextEnd();
        }

        public void OnAcceptClick()
        {
            // Accept hides itself once pressed; ReactOnTextChanged shows it again if the name is
            // edited to a valid length.
            _buttonAccept.gameObject.SetActive(false);
            ActivateIfNotYet(_gameObjectAge);
            if (_ageSelected)
            {
                ActivateIfNotYet(_buttonConfirm.gameObject);
            }
        }

        public void OnToggle()
        {
            // Find returns null when no toggle is on, and Unity's bool conversion on the Toggle
            // then makes the condition false.
            if (_togglesAge.Find(t => t.isOn))
            {
                _ageSelected = true;
                ActivateIfNotYet(_buttonConfirm.gameObject);
            }
        }

        public void OnConfirmClick()
        {
            var name = _inputFieldName.text;
            // Age is the one-based position of the first toggle that is on; for example, the third
            // toggle gives 3.
            var age = _togglesAge.FindIndex(toggle => toggle.isOn) + 1;
            OnAccepted(name, age);
        }

        public void Reset()
        {
            _ageSelected = false;
            _togglesAge.ForEach(t => t.isOn = false);
            _inputFieldName.text = string.Empty;
            _buttonAccept.gameObject.SetActive(false);
            _buttonConfirm.gameObject.SetActive(false);
            _gameObjectAge.SetActive(false);
        }

        /// <summary>
        /// Runs on every enable, so each time the form is shown the name field is focused 1.5
        /// seconds later.
        /// </summary>
        void OnEnable()
        {
            StartCoroutine(OpenKeyboardCoroutine());
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCancelClick();
            }
        }

        /// <summary>
        /// Shortening the name below the minimum also hides the later stages, so the user must
        /// press accept again to continue.
        /// </summary>
        void ReactOnTextChanged()
        {
            var text = _inputFieldName.text;
            if (text.Length < MinNameLength)
            {
                _buttonAccept.gameObject.SetActive(false);
                _buttonConfirm.gameObject.SetActive(false);
                _gameObjectAge.SetActive(false);
            }
            else
            {
                ActivateIfNotYet(_buttonAccept.gameObject);
            }
        }

        void ReactOnTextEnd()
        {
            if (_inputFieldName.text.Length >= MinNameLength)
            {
                StartCoroutine(PressAcceptCoroutine());
            }
        }

        /// <summary>
        /// Only an inactive object is activated and bumped, so repeated calls do not replay the
        /// bump.
        /// </summary>
        void ActivateIfNotYet(GameObject go)
        {
            if (!go.activeSelf)
            {
                go.SetActive(true);
                go.transform.DoBump(null, 0f, 0f);
            }
        }

        IEnumerator OpenKeyboardCoroutine()
        {
            yield return new WaitForSeconds(1.5f);
            _inputFieldName.Select();
            _inputFieldName.ActivateInputField();
        }

        IEnumerator PressAcceptCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
            _buttonAccept.BumpPress();
        }
    }
}
