/*
 * An Enemy whose Start, Update, initialization, movement, death, pooling and flash hooks are
 * overridden with empty bodies, so it never walks, never copies its inspector stats and never
 * despawns through DestroySelf.
 */
using UnityEngine;
using System.Collections;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
	public class Dummy : Enemy
	{
		protected override void Start()
		{
		}

		protected override void Update()
		{

		}
		protected override void AnimatorInitializations()
		{

		}
		protected override void ComponentInitializations()
		{

		}
		protected override void StateInitializations()
		{

		}
		protected override void MovementBehaviour()
		{

		}
		/// <summary>
		/// Empty, so health reaching zero leaves the object in place.
		/// </summary>
		public override void DestroySelf( bool playerInitiated, bool playDeathAnimation)
		{

		}
		public override void OnObjectInstantiation()
		{

		}
		public override void OnObjectReuse()
		{

		}
		protected override IEnumerator DeathAnimation()
		{
			yield break;
		}
		public override IEnumerator Flash( int flashFrames = DEFAULT_FLASH_FRAMES, float flashFrameLength = DEFAULT_FLASH_FRAME_LENGTH )
		{
			yield break;
		}
	}
}
