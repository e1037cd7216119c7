/*
 * Serializable high score entry for one campaign wave, kept in GameData's campaignWaveScores list;
 * the score can only rise.
 */
using System;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    [Serializable]
    public class CampaignWaveRecord
    {
        /// <summary>
        /// Private fields marked SerializeField so Unity can serialize them while callers only get
        /// read access.
        /// </summary>
        [SerializeField] int _waveIndex;
        [SerializeField] int _highScore;

        public CampaignWaveRecord (int newWaveIndex)
        {
            _waveIndex = newWaveIndex;
            _highScore = 0;
        }

		public CampaignWaveRecord (int newWaveIndex, int newHighScore)
		{
			_waveIndex = newWaveIndex;
			_highScore = newHighScore;
		}

        public int waveIndex
        {
            get
            {
                return _waveIndex;
            }
        }

        public int highScore
        {
            get
            {
                return _highScore;
            }
        }

        public void UpdateHighScore (int newHighScore)
        {
            // Example: with 120 stored, 90 is ignored and 150 replaces it; an equal score changes
            // nothing.
            if (newHighScore > highScore)
            {
                _highScore = newHighScore;
            }
        }

        public override string ToString()
        {
            return "{ " + "Wave Index: " + waveIndex.ToString () + ", " + "High Score: " + highScore.ToString () + " }";
        }
    }
}
