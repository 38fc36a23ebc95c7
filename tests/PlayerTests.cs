/*
 * Checks how the player's shapes move and use their skills, driving contacts between named
 * colliders with "touch" and "part" lines and input with "axis" and "press" lines. The constructor
 * calls Begin, so each test starts as the circle in the first stage.
 */
using UnityEngine;
using Xunit;

using nope.ld35.character;
using nope.ld35.character.player;
using nope.ld35.example;
using nope.ld35.game;

namespace nope.ld35.tests
{
	public class PlayerTests : Play
	{
		public PlayerTests()
		{
			Begin();
		}

		private static Vector2 Velocity { get { return Current.PlayerMovement.Body.velocity; } }

		[Fact]
		public void TheAxisRollsTheCircleWeakerInTheAirAndNeverUpward()
		{
			// Touching the terrain and leaving the platform base puts the circle on ground only,
			// where the negative axis gives a leftward velocity and flips the sprite.
			Run("touch Circle | Collision", "touch Circle | Platform - 0/Base", "part Circle | Platform - 0/Base", "axis Horizontal -1");
			float ground = Velocity.x;
			Assert.True(ground < 0);
			Assert.True(Current.PlayerMovement.flippable[0].flipX);
			Run("part Circle | Collision");
			// Leaving the ground gives an x velocity of 1.5 times the grounded value, to three
			// decimals; a grounded -2 becomes -3.
			Assert.Equal(ground * 1.5f, Velocity.x, 3);
			Run("axis Vertical 1");
			// Holding up adds no vertical velocity.
			Assert.Equal(0, Velocity.y);
			Run("axis Horizontal 1", "axis Vertical 0", "wait 5");
			// After five seconds of holding either way, the x velocity settles at exactly 10 or
			// -10.
			Assert.Equal(10, Velocity.x);
			Assert.False(Current.PlayerMovement.flippable[0].flipX);
			Run("axis Horizontal -1", "wait 5");
			Assert.Equal(-10, Velocity.x);
		}

		[Fact]
		public void DownOnAPlatformDropsThroughItUntilLandingElsewhere()
		{
			// Holding down on a platform lifts the circle off the terrain state, and a new contact
			// with the same platform is refused while dropping through.
			Run("touch Circle | Platform - 0/Base", "axis Vertical -1");
			Assert.False(Current.IsOverTerrain);
			Assert.NotNull(Program.Run("touch Circle | Platform - 0/Base"));
			// Touching other terrain ends the drop, after which the platform can be landed on
			// again.
			Run("axis Vertical 0", "touch Circle | Collision");
			Run("touch Circle | Platform - 0/Base");
			Assert.True(Current.IsOverPlatform);
		}

		[Fact]
		public void SpringPushesAwayFromTheTerrainOrTurnsIntoTheRhomboid()
		{
			// On the ground, the spring gives an upward velocity with no horizontal part.
			Run("touch Near Terrain | Collision", "touch Near Terrain | Platform - 0/Base", "part Near Terrain | Platform - 0/Base", "press Use Spring");
			Assert.True(Velocity.y > 0);
			Assert.Equal(0, Velocity.x, 3);
			Assert.True(Hud.SkillSpringAnimator.GetBool("use"));
			// In the air, the spring turns the circle into the rhomboid instead.
			Run("part Near Terrain | Collision", "press Use Spring");
			Assert.Equal(ShapeController.SHAPES.RHOMBOID, Current.Type);
		}

		[Fact]
		public void ShapesShiftKeepingPositionAndVelocity()
		{
			Run("axis Horizontal 1", "wait 0.2", "axis Horizontal 0", "press Shape Square");
			Shape square = Current;
			Assert.Equal(ShapeController.SHAPES.SQUARE, square.Type);
			// In the air the square is tagged to attack; after touching terrain it is tagged to be
			// hit.
			Assert.Equal("PlayerAttack", square.gameObject.tag);
			Assert.True(Hud.SkillBoxAnimator.GetBool("use"));
			Assert.Equal(square.transform, Game.Instance.CameraFollow.target);
			Run("touch Square | Collision");
			Assert.Equal("PlayerHittable", square.gameObject.tag);
			// Moving sideways turns the square back into the circle, and the Shape Square input
			// toggles between the two.
			Run("axis Horizontal 1");
			Assert.Equal(ShapeController.SHAPES.CIRCLE, Current.Type);
			Run("press Shape Square");
			Assert.Equal(ShapeController.SHAPES.SQUARE, Current.Type);
			Run("press Shape Square");
			Assert.Equal(ShapeController.SHAPES.CIRCLE, Current.Type);
			Vector3 at = Current.transform.position;
			Run("press Use Spring");
			Assert.Equal(ShapeController.SHAPES.RHOMBOID, Current.Type);
			// The change to the rhomboid keeps the x position to one decimal.
			Assert.Equal(at.x, Current.transform.position.x, 1);
			Vector2 before = Velocity;
			Run("axis Horizontal 0", "axis Vertical -1");
			// Holding down as the rhomboid lowers the y velocity by 0.1, to three decimals.
			Assert.Equal(before.y - 0.1f, Velocity.y, 3);
			Run("press Use Spikes");
			Assert.True(Current.transform.Find("Spikes").gameObject.activeSelf);
		}

		[Fact]
		public void SpikesShowForTheirDurationThenCoolDown()
		{
			ShapeCircle circle = (ShapeCircle)Current;
			Run("press Use Spikes");
			Assert.True(circle.Spikes.gameObject.activeSelf);
			Assert.True(Hud.SkillSpikesAnimator.GetBool("use"));
			// Spikes are gone after 1.1 seconds, and a press during the cooldown does nothing
			// until five more seconds pass.
			Run("wait 1.1");
			Assert.False(circle.Spikes.gameObject.activeSelf);
			Run("press Use Spikes");
			Assert.False(circle.Spikes.gameObject.activeSelf);
			Run("wait 5", "press Use Spikes");
			Assert.True(circle.Spikes.gameObject.activeSelf);
			Drop("SPIKES");
			// After the SPIKES power-up's ten seconds run out, the skill can be used at once.
			Run("touch Circle | SPIKES(Clone)", "wait 10.1", "press Use Spikes");
			Assert.True(circle.Spikes.gameObject.activeSelf);
		}
	}
}
