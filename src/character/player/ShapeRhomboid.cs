/*
 * Rhomboid player shape: button releases switch it to the square or the circle, and each physics
 * step moves the player with the vertical input damped by VerticalForceMultiplier.
 */
using UnityEngine;
using System;

using UnityStandardAssets.CrossPlatformInput;

namespace nope.ld35.character.player
{
	public class ShapeRhomboid : Shape
	{
		[Range(0f,2f)]
		public float VerticalForceMultiplier = 0.5f;

		protected void Awake()
		{
			base.Awake();
			Type = ShapeController.SHAPES.RHOMBOID;
		}

		private void OnCollisionWithTerrain()
		{

		}

		private void Update()
		{
			if( Input.GetButtonUp("Shape Square") )
			{
				Controller.SetShape(ShapeController.SHAPES.SQUARE);
			}
			else if( Input.GetButtonUp("Use Spikes") )
			{
				// The circle is made current before UseSpikes is broadcast through the
				// controller's hierarchy.
				Controller.SetShape(ShapeController.SHAPES.CIRCLE);
				Controller.BroadcastMessage("UseSpikes");
			}
			else if( Input.GetButtonUp("Use Spring") )
			{
				Controller.SetShape(ShapeController.SHAPES.CIRCLE);
			}
		}

		private void FixedUpdate()
		{
			float x = CrossPlatformInputManager.GetAxis("Horizontal");
			// For example, a full up input of 1 with the default 0.5 gives a vertical move of 0.5.
			float y = CrossPlatformInputManager.GetAxis("Vertical") * VerticalForceMultiplier;

			PlayerMovement.Move(x,y);
		}
	}
}
