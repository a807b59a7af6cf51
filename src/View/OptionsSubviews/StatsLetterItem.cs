using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.OptionsSubviews
{
    /// <summary>
    /// One letter's row of the stats: how often it was played and traced.
    /// </summary>
    public class StatsLetterItem : MonoBehaviour
    {
        [SerializeField] private Text _textLetter;
        [SerializeField] private Text _textPlayedTimes;
        [SerializeField] private Text _textFinishedTracings;

        public void Show(string letter, int playedTimes, int finishedTracings)
        {
            _textLetter.text = letter;
            _textPlayedTimes.text = playedTimes.ToString();
            _textFinishedTracings.text = finishedTracings.ToString();
        }
    }
}
