/*
 * Drifts this object by a random constant velocity each physics step and mirrors it across x=0
 * when it passes maxPosition.
 */
using UnityEngine;
using System;

namespace nope.ld35.scenario
{
	public class MovingObject : MonoBehaviour
	{
		public Vector2 minVelocity = new Vector2(-0.05f, 0);
		public Vector2 maxVelocity = new Vector2(0.05f, 0);

		public float maxPosition = 40;

		public Vector3 Velocity { get; private set; }

		private void Awake()
		{
			// Each axis is drawn independently between its min and max, in units per fixed step
			// rather than per second.
			Velocity = new Vector3(UnityEngine.Random.Range(minVelocity.x, maxVelocity.x), UnityEngine.Random.Range(minVelocity.y, maxVelocity.y), 0);

			if( Velocity.x < 0 )
			{
				SpriteRenderer renderer = GetComponent<SpriteRenderer>();
				if( renderer != null )
				{
					renderer.flipX = true;
				}
			}
		}

		private void FixedUpdate()
		{
			transform.position += Velocity;

			if( Mathf.Abs(transform.position.x) > maxPosition )
			{
				// Mirrors x instead of resetting it: 40.03 becomes -40.03, rightward motion
				// carries on from the far side, and z is forced to 0.
				transform.position = new Vector3(-transform.position.x,transform.position.y,0);
			}
		}
	}	
}
