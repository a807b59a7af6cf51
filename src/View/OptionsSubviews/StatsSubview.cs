/*
 * Shows the current user's totals and one row per alphabet letter. Every number is read from
 * UsersModel each time ShowStats runs. Start fills the view once. The reset click runs its handler
 * first and then refills the view, so the shown numbers come after whatever the handler changed.
 * Rows are built only when their count differs from the alphabet length; otherwise they are reused
 * and only refilled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Constants;
using Velterel.Model;
using Velterel.View.Utils;

namespace Velterel.View.OptionsSubviews
{
    /// <summary>
    /// The current user's stats: totals, and one row per alphabet letter (UIPrefabPathes
    /// StatsLetterItem). Resetting the stats shows them again afterwards.
    /// </summary>
    public class StatsSubview : MonoBehaviour
    {
        [SerializeField] private Text _textAccuracy;
        [SerializeField] private Text _textConstancy;
        [SerializeField] private Text _textDifficulty;
        [SerializeField] private Text _textMinutes;
        [SerializeField] private Text _textPlayedTimes;
        [SerializeField] private Transform _lettersContainer;

        public Action OnResetStatsClicked = () => {};

        /// <summary>
        /// Rows in alphabet order: the row at index i shows Config.Alphabet[i]. The fill loop below
        /// relies on this order.
        /// </summary>
        private readonly List<StatsLetterItem> _letterItems = new List<StatsLetterItem>();

        public void OnResetStatsClick()
        {
            // The handler runs before the refill, so the view shows any change the handler makes
            // synchronously.
            OnResetStatsClicked();
            ShowStats();
        }

        private void Start()
        {
            ShowStats();
        }

        private void ShowStats()
        {
            _textAccuracy.text = Percent(UsersModel.GetUserAccuracy());
            _textConstancy.text = Percent(UsersModel.GetUserConstancy());
            _textDifficulty.text = Percent(UsersModel.GetUserAverageDifficulty());
            _textMinutes.text = UsersModel.GetUserMinutesPlayed().ToString();
            _textPlayedTimes.text = UsersModel.GetUserTotalPlayedTimes().ToString();

            // The rows are rebuilt on the first call, when the list is empty. They are also
            // rebuilt whenever the alphabet length no longer matches the row count. A 0-letter
            // alphabet matches the empty list, so no rows are built for it.
            if (_letterItems.Count != Config.Alphabet.Length)
            {
                // Clears what the container already holds, so earlier rows don't remain beside the
                // new ones.
                ViewUtil.DestroyChildren(_lettersContainer);
                _letterItems.Clear();
                var prefab = Resources.Load<StatsLetterItem>(UIPrefabPathes.StatsLetterItem);
                foreach (var letter in Config.Alphabet)
                {
                    _letterItems.Add(ViewUtil.Instantinate(prefab, _lettersContainer));
                }
            }
            // Indexing by i is safe here, because the list now has exactly one row per letter.
            for (int i = 0; i < Config.Alphabet.Length; i++)
            {
                var letter = Config.Alphabet[i];
                _letterItems[i].Show(letter, UsersModel.GetUserPlayedTimes(letter), UsersModel.GetFinishedTracingsByLetter(letter));
            }
        }

        /// <summary>
        /// A share from 0 to 1 as a whole percent, e.g. 0.456 gives "46%".
        /// </summary>
        private static string Percent(float value)
        {
            return Mathf.RoundToInt(value * 100f) + "%";
        }
    }
}
