/*
 * A scene button that, on each touch, shows a Unity ad if one is ready and then runs the base
 * touch handling.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using MITETOR.Unity.SushiSlap.SceneTransition;
using MITETOR.Unity.Components;

public class BreakdownSceneButton : SceneButton {

    void AdHandling()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
    public override void RegisterTouch(int fingerId)
    {
        AdHandling();
        base.RegisterTouch(fingerId);
    }
}
