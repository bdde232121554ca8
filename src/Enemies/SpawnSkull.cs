/*
 * Spawns skull copies at random points in the rectangle between topLeft and bottomRight while
 * fewer than maxItems are alive. The first spawn comes after 2 seconds, and later ones every
 * minSpawnTime to maxSpawnTime seconds. Every nullCheckDelay seconds, destroyed copies are pruned
 * from the list, which frees room for new spawns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Enemies
{
	public class SpawnSkull : MonoBehaviour 

	{
		[SerializeField]
		private float minSpawnTime = 5f;

		[SerializeField]
		private float maxSpawnTime = 10f;
		
		[FormerlySerializedAs("tobleft")]
		public Vector3 topLeft;

		[FormerlySerializedAs("buttomright")]
		public Vector3 bottomRight;
		
		[FormerlySerializedAs("Skull")]
		public GameObject skull;
		
		[SerializeField]
		private int maxItems;
		
		private float _timer = 2f;
		private float _nextNullCheck;
		
		private readonly List<GameObject> _items = new List<GameObject>();

		[SerializeField]
		private float nullCheckDelay = 0.4f;
		
		void Update()
		{
			_timer -= Time.deltaTime;

			if (Time.time > _nextNullCheck)
			{
				CheckForNulls();
			}
			
			// Once the timer has run out it stays at or below zero, so a spawn happens as soon as
			// pruning frees room.
			if (_timer > 0) return;
			if(_items.Count >= maxItems) return;

			var pos = new Vector3 (Random.Range(topLeft.x, bottomRight.x), Random.Range(bottomRight.y, topLeft.y), 1f); 
			var obj = Instantiate(skull, pos, Quaternion.identity);
			_items.Add(obj);
			_timer = Random.Range(minSpawnTime, maxSpawnTime);

		}

		private void CheckForNulls()
		{
			_nextNullCheck = Time.time + nullCheckDelay;
			for(var i = _items.Count - 1; i >= 0; i--)
			{
				if (_items[i] == null)
				{
					_items.RemoveAt(i); 
				}
			}
		}
	}
}
