/*
 * An Enemy whose renderer is hidden after base Start and after each base reuse reset.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
	public class Beholder : Enemy
	{
		public override void OnObjectReuse()
		{
			base.OnObjectReuse();

			renderer.enabled = false;
		}

		protected override void Start()
		{
			base.Start();

			renderer.enabled = false;
		}
	}
}
