/*
 * A component whose Start and Update have empty bodies, so adding it changes nothing at runtime.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.TouchInteraction;

public class RangeIndicator : MonoBehaviour {

	void Start () 
	{
		
	}
	
	void Update () 
	{

	}
}
