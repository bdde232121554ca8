/*
 * Keeps a single EnemyManager across scene loads. The first instance stores itself in Instance and
 * survives loads, and any later one removes only its own component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Enemies
{
	public class EnemyManager : MonoBehaviour 
	{
		private readonly List<GameObject> enemies = new List<GameObject>();

		public static EnemyManager Instance;

		private void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				Destroy(this);
			}
		}

		public void GetObject()
		{
			
		}
	} 
}
