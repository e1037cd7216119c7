/*
 * Adds nothing to TouchInteractable; all its behaviour is inherited.
 */
using UnityEngine;

using MITETOR.Unity.SushiSlap.TouchInteraction;

namespace MITETOR.Unity.SushiSlap.Battle.Display
{
	public class PanpanBar : TouchInteractable
	{
	}
}
