using System.Collections.Generic;
using UnityEngine;

public class LayerManager : MonoBehaviour
{

    [SerializeField]
    private List<SpriteRenderer> sprites = new List<SpriteRenderer>();
    private float timer = 0;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame 
    void Update()
    {
        // Every 0.1 seconds, lower sprites draw on top. y 1.5 gives order -150 and y -2 gives 200.
        if (timer > .1f)
        {
            foreach (var sp in sprites)
            {
                sp.sortingOrder = (int)(sp.transform.position.y * -100);
            }

            timer = 0;
        }

        timer += Time.deltaTime;
    }
}
