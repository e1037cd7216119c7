/*
 * Shows the high score for the selected wave, refreshed every frame so it follows wave changes.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour {

	public Text highScore;


	void Update () {
		highScore.text = GameData.current.GetWaveHighScore (PlayerStats.instance.wave).ToString ();

	}
}
