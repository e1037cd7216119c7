/*
 * Wears the browsed skin on touch. The base touch handling runs only if the skin is unlocked and
 * was worn.
 */
using MITETOR.Unity.SushiSlap;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using UnityEngine;
using UnityEngine.UI;

public class WearButton :SoundTouchInteractable {

	public SkinSelector skinselector;
	
    public override void RegisterTouch(int fingerId) {
		if(skinselector.WearSelectedSkin()){
	
		
        base.RegisterTouch(fingerId);
        }
        }
        
    }
