/*
 * A touch has Panpan clean up and leave for scene, bypassing SceneButton's own touch handling.
 */
using MITETOR.Unity.SushiSlap.SceneTransition;

namespace MITETOR.Unity.SushiSlap.Battle
{
    public class GameOverButton : SceneButton
    {
        public override void RegisterTouch(int fingerId)
        {
            Panpan.instance.CleanUpAndLeave(scene);
        }
    }
}
