/*
 * Shows a dropped item using the sprite from its ItemDetails and makes its circle collider a
 * trigger. The stack size is rolled once in Start with integer Random.Range, which excludes the
 * maximum: min 1 and max 3 gives 1 or 2.
 */
using UnityEngine;

namespace Inventory
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class GroundItem : MonoBehaviour
    {
        public ItemDetails itemDetails;

        [SerializeField]
        private SpriteRenderer spriteRenderer;

        [HideInInspector]
        public int dropCount = 0;

        private CircleCollider2D _collider;
        
        void Start()
        {
            _collider = GetComponent<CircleCollider2D>();
            _collider.isTrigger = true;
            spriteRenderer.sprite = itemDetails.sprite;
            dropCount = Random.Range(itemDetails.minDropCount, itemDetails.maxDropCount);
            
        }
    }
}
