/*
 * When OnCharacterDeath runs, rolls a chance and may spawn one randomly chosen power-up prefab at
 * this object's position, as a sibling under the same parent.
 */
using System;
using UnityEngine;

namespace nope.ld35.character
{
	public class PowerUpSpawner : MonoBehaviour
	{
		public float probability;
		public GameObject[] powerUps;

		private void OnCharacterDeath()
		{
			// Range(0,100) yields integers 0 to 99, so probability acts as a percentage: 30 passes
			// 30 of 100 outcomes, 0 never spawns, and 100 or more always does.
			bool create = UnityEngine.Random.Range(0,100) < probability;

			if( create )
			{
				GameObject powerUp = powerUps[UnityEngine.Random.Range(0, powerUps.Length)];

				GameObject instance = GameObject.Instantiate(powerUp);
				instance.transform.parent = this.transform.parent;
				instance.transform.position = this.transform.position;
				instance.transform.rotation = Quaternion.identity;
			}
			

		}
	}
}
