/*
 * On touch, regenerates tentacles through PlayerStats; both branches of the gameBought check make
 * the same call.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.TouchInteraction;

namespace MITETOR.Unity.SushiSlap.Battle
{
	public class RenegerateButton : TouchInteractable
	{
		public override void RegisterTouch(int fingerId)
		{
			if (PlayerStats.instance.gameBought) 
			{
				PlayerStats.instance.RegenerateTentacles();
			} 
			else 
			{
				PlayerStats.instance.RegenerateTentacles ();
			}
			
			
		}
		
	}
}
