/*
 * Raises this sprite's sorting order to 10 when a collider on layer 9 or 11 enters its trigger and
 * drops it to 4 when one leaves. Any single exit resets the order, even if another such collider
 * is still inside.
 */
using UnityEngine;

public class TreeLayerFix : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 9)
        {
            GetComponent<SpriteRenderer>().sortingOrder = 10;
        }else if (col.gameObject.layer == 11)
        {
            GetComponent<SpriteRenderer>().sortingOrder = 10;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        
        if (other.gameObject.layer == 9)
        {
            GetComponent<SpriteRenderer>().sortingOrder = 4;
        }else if (other.gameObject.layer == 11)
        {
            GetComponent<SpriteRenderer>().sortingOrder = 4;
        }
    }
}
