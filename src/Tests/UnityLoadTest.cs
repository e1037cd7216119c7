/*
 * On start, sets the sprite to one loaded from the Resources asset named "Refrence"; the renderer
 * is fetched on first use and cached.
 */
using UnityEngine;

namespace Tests
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class UnityLoadTest : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;
        public SpriteRenderer spriteRenderer
        {
            get
            {
                if(_spriteRenderer == null)
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                return _spriteRenderer;
            }
        }

        private void Start() => spriteRenderer.sprite = Resources.Load<Sprite>("Refrence");
    }
}
