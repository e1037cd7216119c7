/*
 * Left and right arrow buttons that step the shared selected wave and redraw its number in the
 * menu label.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using UnityEngine;
using UnityEngine.UI;

namespace MITETOR.Unity.SushiSlap {
    public class LevelSelect : TouchInteractable {

        enum Direction {
            Left,
            Right
        }

        [SerializeField]private Direction direction;
        [SerializeField]private Text waveCount;

        [SerializeField] protected AudioSource audio;

        

        protected override void Start(){
        waveCount.text = PlayerStats.instance.wave.ToString();
        }

        /// <summary>
        /// Left stops at wave 0, and right stops at the number of recorded campaign wave scores, so
        /// with 3 scores the waves run from 0 to 3. The sound plays only when the wave actually
        /// changes, but the label is always redrawn.
        /// </summary>
        public override void RegisterTouch(int fingerId) {
            base.RegisterTouch(fingerId);

            if (direction == Direction.Left) {
                if (PlayerStats.instance.wave > 0) {
                    if (audio != null) {
                        audio.Play();
                    }

                    PlayerStats.instance.wave--;
                    
                }
            }
            else if (direction == Direction.Right) {
                if (PlayerStats.instance.wave < GameData.current.campaignWaveScores.Count){
                    if (audio != null) {
                        audio.Play();
                    }

                    PlayerStats.instance.wave++;
                    
                }
            }

            waveCount.text = PlayerStats.instance.wave.ToString();
            
        }
        
    }

}
