/*
 * The store's back button returns to the previous scene with no wipe delay during Selection and
 * goes back to selection during Upgrade. Any other state is ignored, and the Manager is found once
 * and then cached.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Store
{
	public class BackButton:TouchInteraction.TouchInteractable
	{
		private Manager _manager;
		
		/// <summary>
		/// Gets the manager.
		/// </summary>
		/// <value>The manager.</value>
		private Manager manager {
			get {
				if (_manager == null) 
				{
					_manager = FindObjectOfType<Manager> ();
				}
				
				return _manager;
			}
		}

		public override void RegisterTouch(int fingerId)
		{
			switch(manager.state)
			{
				case Manager.States.Selection:
				{
					SceneTransition.SceneTransitionManager.instance.GoToPreviousScene(false);

					break;
				}
				case Manager.States.Upgrade:
				{
					manager.EnterSelection();

					break;
				}
			}
		}
	}
}
