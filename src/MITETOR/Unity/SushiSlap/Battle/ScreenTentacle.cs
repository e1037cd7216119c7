/*
 * On Awake, replaces the sprite with one cut from the reference material's main texture, keeping
 * the old rect and pixels per unit with a centred pivot.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class ScreenTentacle : MonoBehaviour
	{
		[SerializeField]
		private Material referenceMaterial;

		void Awake ()
		{
			var	s =	gameObject.GetComponent<SpriteRenderer>();
			var	placeholder	= s.sprite;
			s.sprite =	Sprite.Create (referenceMaterial.mainTexture as Texture2D, placeholder.rect, new Vector2(0.5f, 0.5f), placeholder.pixelsPerUnit);

		}
	}
}
