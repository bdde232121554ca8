using UnityEngine;


public class Choose_Blood_sprite : MonoBehaviour
{
    public Sprite[] BloodTypes;
    private int rand;
    // Start is called before the first frame update
    void Start()
    {
        // Integer Range excludes Length, so every sprite can be picked. An empty array throws
        // here.
        rand = Random.Range(0, BloodTypes.Length);
        GetComponent<SpriteRenderer>().sprite = BloodTypes[rand];
    }

}
