/*
 * Flickers a 2D light. After a random wait of 0.5 to 1 second it sets the intensity to 2 or 3,
 * since integer Random.Range excludes 4, then draws a new wait; the first change happens on the
 * first frame.
 */
using UnityEngine;


public class TorchLightEffect : MonoBehaviour
{
    private float timer = 0;
    private bool lockIt = false;

    private float random_Timer = 0;
    private float random_Range = 0;
    
    
    void Start()
    {
    }


    void Update()
    {
        timer += Time.deltaTime;
        if (timer > random_Timer)
        {
            random_Timer = Random.Range(0.5f, 1f);
            GetComponent<UnityEngine.Experimental.Rendering.Universal.Light2D>().intensity = Random.Range(2, 4);
            timer = 0;
        }
    }
}
