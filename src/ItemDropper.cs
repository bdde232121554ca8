/*
 * Spawns loot when the Health on the same object reports death. Each Drop entry rolls a copy
 * count, then tests each copy separately against its percent chance, scattering spawned prefabs up
 * to half a unit around the death position. A flag stops later OnDeath calls from dropping again.
 */
using System.Collections.Generic;
using Health;
using UnityEngine;
using UnityEngine.Serialization;


[System.Serializable]
public class Drop
{
    public int max;
    public int min;
    public int chance; // Suppose 100 is 100%, 1 is 1%
    
    public GameObject prefab;
}
public class ItemDropper : MonoBehaviour
{
    [SerializeField]
    private List<Drop> dropPool = new List<Drop>();

    private bool hasdropped = false;
    
    private Health.Health _health;
    private void Start()
    {
        _health = GetComponent<Health.Health>();
        _health.OnDeath += OnDeathDropItems;
    }

    void OnDeathDropItems()
    {
        Vector2 position = transform.position;
        if (!hasdropped)
        {
            foreach (Drop drop in dropPool)
            {
                // Integer Random.Range excludes max, so min 1 and max 3 rolls 1 or 2 copies.
                int count = Random.Range(drop.min, drop.max);
                for (int i = 1; i <= count; i++)
                {
                    int rand = Random.Range(0, 100);
                    // The test is 100 minus chance <= rand, with rand from 0 to 99. For chance 30
                    // it passes for rand 70 to 99, which is thirty of a hundred values; chance 100
                    // always passes and chance 0 never does.
                    if (-(drop.chance - 100) <= rand)
                    {
                        float xOffset = Random.Range(-0.5f, 0.5f);
                        float yOffset = Random.Range(-0.5f, 0.5f);
                        Instantiate(drop.prefab,
                            new Vector3(position.x + xOffset, position.y + yOffset),
                            Quaternion.identity);
                    }
                }
            }
            hasdropped = true;
        }
        
        
    }


}
