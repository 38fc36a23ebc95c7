/*
 * Tracks whether a circle trigger touches anything on the Terrain or Platform layers and, on
 * request, estimates a unit normal pointing away from that terrain. The trigger callbacks set
 * IsNearTerrain and NearTerrain. GetNormalToTerrain then probes eight fixed offsets around the
 * centre and rechecks contact as it goes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace nope.ld35.character.player
{
	public class ShapeNearTerrain : MonoBehaviour
	{
		public enum DIRECTIONS
		{
			NORTH, NORTH_EAST, EAST, SOUTH_EAST, 
			SOUTH, SOUTH_WEST, WEST, NORTH_WEST
		}

		public bool IsNearTerrain { get; private set; }

		public Collider2D NearTerrain { get; private set; }

		public Dictionary<DIRECTIONS, Vector3> RelativePositions { get; private set; }

		public CircleCollider2D Collider { get; private set; }

		private void Awake()
		{
			Collider = GetComponent<CircleCollider2D>();
			RelativePositions = new Dictionary<DIRECTIONS, Vector3>();

			IsNearTerrain = false;
			NearTerrain = null;

			// The offsets are scaled by the collider radius; diagonal ones are about 1.41 times
			// the radius long, so they reach past the circle's edge.
			RelativePositions[DIRECTIONS.NORTH] = new Vector3(0, 1, 0) * Collider.radius;
			RelativePositions[DIRECTIONS.NORTH_EAST] = new Vector3(1, 1, 0) * Collider.radius;
			RelativePositions[DIRECTIONS.EAST] = new Vector3(1, 0, 0) * Collider.radius;
			RelativePositions[DIRECTIONS.SOUTH_EAST] = new Vector3(1, -1, 0) * Collider.radius;
			RelativePositions[DIRECTIONS.SOUTH] = new Vector3(0, -1, 0) * Collider.radius;
			RelativePositions[DIRECTIONS.SOUTH_WEST] = new Vector3(-1, -1, 0) * Collider.radius;
			RelativePositions[DIRECTIONS.WEST] = new Vector3(-1, 0, 0) * Collider.radius;
			RelativePositions[DIRECTIONS.NORTH_WEST] = new Vector3(-1, 1, 0) * Collider.radius;
		}

		public Vector3 GetNormalToTerrain()
		{
			// Without a recorded contact the result is zero and IsNearTerrain is left unchanged.
			if( IsNearTerrain && NearTerrain != null )
			{
				Vector3 normal = Vector3.zero;
				// Cleared here and set again only if a probe hits, so calling this method also
				// refreshes the contact flag.
				IsNearTerrain = false;

				foreach( DIRECTIONS direction in RelativePositions.Keys )
				{
					Vector3 relativePos = RelativePositions[direction];
					Vector3 real = transform.position + relativePos;
					
					// OverlapArea treats the centre and the probe point as opposite corners of an
					// axis-aligned box: straight directions give a zero-width box, and diagonals
					// give a square quadrant.
					Collider2D collider = Physics2D.OverlapArea(transform.position, real, LayerMask.GetMask("Terrain","Platform"));
					if( collider != null )
					{
						IsNearTerrain = true;
						normal += relativePos;
	
						Debug.DrawLine(transform.position, transform.position + relativePos);
					}
				}

				// The summed hit offsets point toward the terrain, so the sum is negated. For
				// example, hits at SOUTH, SOUTH_EAST and SOUTH_WEST sum to (0,-3r), which negates
				// to (0,3r) and normalizes to (0,1).
				normal *= -1;

				Debug.DrawLine(transform.position, transform.position + normal.normalized, Color.green);
				return normal.normalized;
			}

			return Vector3.zero;
		}

		private void OnTriggerEnter2D( Collider2D collider )
		{
			string layer = LayerMask.LayerToName(collider.gameObject.layer);
			if( layer == "Terrain" || layer == "Platform" )
			{
				IsNearTerrain = true;
				NearTerrain = collider;
			}
		}

		private void OnTriggerExit2D( Collider2D collider )
		{
			string layer = LayerMask.LayerToName(collider.gameObject.layer);
			if( layer == "Terrain" || layer == "Platform" )
			{
				// NearTerrain is left as it was; contact holds while the sensor still touches
				// another Terrain or Platform collider.
				IsNearTerrain = Collider.IsTouchingLayers(LayerMask.GetMask("Terrain","Platform"));
			}
		}
	}
}
