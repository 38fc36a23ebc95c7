/*
 * Places a platform at a random free spot inside the given bounds, retrying up to 100 times and
 * destroying itself if nothing fits. A spot is free when an enlarged NearCollision box overlaps no
 * other Terrain or Platform collider. On success the Spawner gets a spawn line above the platform,
 * which GetValidPosition samples.
 */
using UnityEngine;
using System;

using nope.ld35.character;

namespace nope.ld35.scenario
{
	public class Platform : MonoBehaviour 
	{
		[Range(5,10)]
		public float MinWidth = 6;
		[Range(5,50)]
		public float MaxWidth = 25;
		[Range(0.2f,0.4f)]
		public float MinHeight = 0.3f;
		[Range(0.3f,0.5f)]
		public float MaxHeight = 0.4f;

		public Transform Base { get; private set; }
		public Transform NearCollision { get; private set; }

		public Transform Scenario { get; private set; }
		public Transform Column { get; private set; }
		public Spawner spawner { get; private set; }

		public void Awake()
		{
			Base = transform.Find("Base");
			NearCollision = transform.Find("Near Collision");	
			Column = transform.Find("Column");

			spawner = GetComponent<Spawner>();
			spawner.Controller = GetComponent<EnemyMovementController>();
		}

		public void Generate( Bounds bounds )
		{
			// Base stays inactive during the attempts, so its own collider is not found by the
			// overlap check.
			Base.gameObject.SetActive(false);

			int step = 0;
			while( step++ < 100 )
			{
				if( TryGenerate(bounds) )
				{
					Base.gameObject.SetActive(true);

					BoxCollider2D baseCollider = Base.GetComponent<BoxCollider2D>();
					// A centre of (0,1,0) with zero height gives a horizontal line one unit above
					// the platform origin, as wide as the base collider in world units.
					Bounds packBounds = new Bounds( new Vector3(0,1,0), new Vector3(baseCollider.bounds.size.x, 0, 0) );
					spawner.SpawnPosition = packBounds;
					return;
				}
			}

			Destroy(gameObject);
		}
	
		public bool TryGenerate( Bounds bounds )
		{
			float width = UnityEngine.Random.Range(MinWidth, MaxWidth);
			float height = UnityEngine.Random.Range(MinHeight, MaxHeight);

			float posx = UnityEngine.Random.Range( bounds.min.x, bounds.max.x );
			float posy = UnityEngine.Random.Range( bounds.min.y, bounds.max.y );

			if( !bounds.Contains( new Vector3(posx,posy,0) ) )
				return false;

			this.transform.localPosition = new Vector3(posx, posy, 0);
			Base.localScale = new Vector3(width, height, 1);
			// The clearance box is 4 larger in scale than the base on each axis, so nearby
			// platforms are rejected, not only touching ones.
			NearCollision.localScale = new Vector3(width + 4, height + 4, 1);

			BoxCollider2D collider = NearCollision.GetComponent<BoxCollider2D>();

			Collider2D[] colliders = Physics2D.OverlapAreaAll( collider.bounds.min, collider.bounds.max );
			foreach( Collider2D check in colliders )
			{
				string layer = LayerMask.LayerToName(check.gameObject.layer);
				// The clearance box's own collider is skipped; any other hit on those layers
				// rejects this attempt.
				if( check.gameObject != collider.gameObject )
				{
					if( layer == "Terrain" || layer == "Platform" )
					{
						return false;
					}
				}
			}

			// Deactivated after success so that later platforms' overlap checks don't hit it.
			NearCollision.gameObject.SetActive(false);
			return true;
		}

		public Vector2 GetValidPosition()
		{
			// For example, a platform at (10,2) with an 8-wide base gives x in 6..14, with y fixed
			// at 3.
			float x = UnityEngine.Random.Range(this.transform.position.x + spawner.SpawnPosition.min.x, this.transform.position.x + spawner.SpawnPosition.max.x);
			float y = UnityEngine.Random.Range(this.transform.position.y + spawner.SpawnPosition.min.y, this.transform.position.y + spawner.SpawnPosition.max.y);

			return new Vector2(x,y);
		}
	}
}
