/*
 * Square player shape: when InitShape runs it clears sideways motion and spin so the square drops
 * straight, and it stays tagged PlayerAttack until it hits terrain. Once landed, any movement
 * input or a released spring button turns it back into a circle.
 */
using UnityEngine;
using System;

using UnityStandardAssets.CrossPlatformInput;

using nope.ld35.ui;

namespace nope.ld35.character.player
{
	public class ShapeSquare : Shape
	{
		private bool IsGrounded;

		protected void Awake()
		{
			base.Awake();
			Type = ShapeController.SHAPES.SQUARE;
		}

		protected void InitShape()
		{
			base.InitShape();

			IsGrounded = false;

			// The tag stays PlayerAttack only while falling; terrain contact switches it to
			// PlayerHittable.
			this.gameObject.tag = "PlayerAttack";

			// Vertical velocity is kept, so an ongoing fall carries on; only sideways speed and
			// rotation are cleared.
			PlayerMovement.Body.velocity = new Vector2(0, PlayerMovement.Body.velocity.y);
			PlayerMovement.Body.rotation = 0;
			PlayerMovement.Body.angularVelocity = 0;

			GameUIController.Instance.UseBox();
		}

		private void OnCollisionWithTerrain()
		{
			this.gameObject.tag = "PlayerHittable";
			IsGrounded = true;
		}

		private void Update()
		{
			// A release lasts one frame, and a frame may have no fixed step, so the landed square's
			// spring release is read here.
			if( Input.GetButtonUp("Shape Square") || ( IsGrounded && Input.GetButtonUp("Use Spring") ) )
				Controller.SetShape(ShapeController.SHAPES.CIRCLE);
		}

		private void FixedUpdate()
		{
			if( IsGrounded )
			{
				float x = CrossPlatformInputManager.GetAxis("Horizontal");
				float y = CrossPlatformInputManager.GetAxis("Vertical");

				// Once grounded, any nonzero axis, however small, ends the square.
				if( Mathf.Abs(x) > 0 || Mathf.Abs(y) > 0 )
				{
					Controller.SetShape(ShapeController.SHAPES.CIRCLE);
				}

			}
		}
	}
}
