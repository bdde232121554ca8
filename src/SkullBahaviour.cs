/*
 * Once a Player-tagged object has been found in Start, spawns a random enemy from its array near
 * itself and points the enemy's AIDestinationSetter at the player. Each enemy appears within one
 * unit on x and y, at a fixed z. Setting turnoff pauses spawning.
 */
using Pathfinding;
using UnityEngine;
using UnityEngine.Serialization;

public class SkullBahaviour : MonoBehaviour
{
    
    private float _timer = 2;

    private GameObject _player;
    
    [FormerlySerializedAs("enemys")] public GameObject[] enemies;

    [HideInInspector] 
    public bool turnoff = false;
    
    // Start is called before the first frame update
    void Start()
    {
        _player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if(_player == null) return;
        if(turnoff) return;
        
        
        _timer -= Time.deltaTime;
        
        if(_timer > 0) return;
            GameObject ene = Instantiate(enemies[Random.Range(0, enemies.Length)]);
            ene.GetComponent<AIDestinationSetter>().target = _player.transform;
            Vector3 pos = transform.position;
            ene.transform.position = new Vector3(Random.Range(pos.x - 1, pos.x + 1), Random.Range(pos.y -1, pos.y +1), -2.35f);
            // Integer Random.Range excludes 5, so the next delay is 1, 2, 3 or 4 seconds.
            _timer = Random.Range(1,5);
        
        
    }
}
