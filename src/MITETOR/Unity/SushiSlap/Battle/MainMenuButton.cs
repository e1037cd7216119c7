/*
 * A touch runs SceneButton's normal handling first, then has Panpan clean up and leave for scene.
 */
using MITETOR.Unity.SushiSlap.SceneTransition;

namespace MITETOR.Unity.SushiSlap.Battle
{
    public class MainMenuButton : SceneButton
    {
        public override void RegisterTouch(int fingerId)
        {
            base.RegisterTouch(fingerId);

            Panpan.instance.CleanUpAndLeave(scene);
        }
    }
}
