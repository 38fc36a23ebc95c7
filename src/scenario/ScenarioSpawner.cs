/*
 * Spawns the next character on the stage's terrain polygon: at a random vertex of path 1, rotated
 * to lie along the edge toward the next vertex but turned round by 180 degrees.
 */
using UnityEngine;
using System;

namespace nope.ld35.scenario
{
	public class ScenarioSpawner : Spawner
	{
		public PolygonCollider2D SceneCollider { get; private set; }

		protected void Start()
		{
			base.Start();
			SceneCollider = CurrentStage.transform.FindChild("Terrain/Collision").GetComponent<PolygonCollider2D>();
		}

		public GameObject Spawn()
		{
			GameObject prefab = GetNextCharacter();
			if( prefab != null )
			{
				GameObject instance = GameObject.Instantiate(prefab);
				instance.transform.parent = this.transform;
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localRotation = Quaternion.identity;
				instance.transform.localScale = Vector3.one;

				Vector2[] bounds = SceneCollider.GetPath(1);
				// Integer Range excludes its max, so from is at most Length-2 and to never passes
				// the last vertex.
				int from = UnityEngine.Random.Range(0,bounds.Length-1);
				int to = from + 1;

				if( from + 1 == bounds.Length )
				{
					to = from;
					from--;
				}

				Vector2 first = bounds[from];
				instance.transform.position = new Vector3(first.x, first.y, 0);

				Vector2 second = bounds[to];
				Vector2 dir = second - first;

				float angle = Mathf.Atan2(dir.y, dir.x);
				// Converts radians to degrees and then reverses the direction. For example, an
				// edge pointing straight up gives 90, and adding 180 gives 270.
				angle = angle * 360 / (2 * Mathf.PI);
				angle += 180;
				
				instance.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

				return instance;
			}

			return null;
		}
	}
}
