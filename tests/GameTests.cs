/*
 * Checks the game from the main menu into the first stage: menus, music, HUD, stage layout,
 * pausing and the drifting scenery, each test driving the scene with Play's typed lines and
 * reading the state back. The first test reads the state the base constructor leaves after one
 * frame; the other tests call Begin first, so they start inside the stage.
 */
using UnityEngine;
using Xunit;

using nope.ld35.character.player;
using nope.ld35.example;
using nope.ld35.game;
using nope.ld35.scenario;

namespace nope.ld35.tests
{
	public class GameTests : Play
	{
		[Fact]
		public void StartShowsTheMainMenuWithTheIntroMusic()
		{
			Assert.Equal("Main Menu", Menu());
			Assert.Equal("Intro", MusicManager.Instance.Source.Playing.name);
		}

		[Fact]
		public void AnyKeyBuildsTheFirstStage()
		{
			// Begin presses a key and waits a tenth of a second, after which the menu is closed
			// and the stage's title, enemy counter, music, lives and HUD are all up.
			Begin();
			Assert.Equal("none", Menu());
			Assert.Equal("THE ARENA", Hud.NotificationImportant.text);
			Assert.True(Hud.EnemiesLeftContainer.gameObject.activeSelf);
			Assert.Equal("3", Hud.EnemiesLeft.text);
			Assert.Equal("Main", MusicManager.Instance.Source.Playing.name);
			Assert.Equal("3", Hud.Lifes.text);
			Assert.True(Hud.animator.GetBool("shown"));
			Platform[] platforms = All<Platform>();
			// The number of platforms is checked as a range of two or three, not as a fixed count.
			Assert.InRange(platforms.Length, 2, 3);
			foreach( Platform platform in platforms )
			{
				Bounds bounds = platform.Base.GetComponent<BoxCollider2D>().bounds;
				// A platform base overlapping the Terrain and Platform layers should find only its
				// own collider, so no platform sits inside terrain or another platform.
				Collider2D[] touching = Physics2D.OverlapAreaAll(bounds.min, bounds.max, LayerMask.GetMask("Terrain", "Platform"));
				Assert.Equal(new Collider2D[] { platform.Base.GetComponent<Collider2D>() }, touching);
			}
			// The circle starts at (0, -14) and the camera is placed on it at once.
			Assert.Equal(new Vector2(0, -14), (Vector2)Current.transform.position);
			Assert.IsType<ShapeCircle>(Current);
			Assert.Equal(Current.transform.position, Game.Instance.GameCamera.position);
		}

		[Fact]
		public void CancelPausesAndTheGameMenuResumesRestartsOrQuits()
		{
			Begin();
			Stage stage = Game.Instance.CurrentStage;
			// The horizontal axis is held when pausing, so the unchanged position after a second
			// shows that the pause stops movement even with input held.
			Run("axis Horizontal 1", "press Cancel");
			Assert.Equal("Game Menu", Menu());
			Vector3 at = Current.transform.position;
			Run("wait 1");
			Assert.Equal(at, Current.transform.position);
			Run("press c");
			Assert.False(Game.Instance.IsPaused);
			Assert.Equal("none", Menu());
			// Two Cancel presses pause and then unpause again, so Cancel toggles the game menu.
			Run("press Cancel", "press Cancel");
			Assert.False(Game.Instance.IsPaused);
			Run("press Cancel", "press r");
			Assert.False(Game.Instance.IsPaused);
			// Restart builds a new Stage object instead of reusing the current one.
			Assert.NotSame(stage, Game.Instance.CurrentStage);
			Run("press Cancel", "press q");
			Assert.True(Application.HasQuit);
		}

		[Fact]
		public void MusicGoesOnWhenTheSameTrackIsAskedForAgain()
		{
			Begin();
			Run("wait 1", "press Cancel", "press r");
			Assert.Equal("Main", MusicManager.Instance.Source.Playing.name);
			// After a second of play and a restart, the track's time is still at least one second,
			// so asking for the same track keeps it playing rather than starting it again.
			Assert.True(MusicManager.Instance.Source.time >= 1);
		}

		[Fact]
		public void SceneryDriftsAndWrapsAndHelpersDoTheirPart()
		{
			Begin();
			MovingObject background = Game.Instance.CurrentStage.Background.GetComponent<MovingObject>();
			Assert.Equal(background.Velocity.x < 0, background.GetComponent<SpriteRenderer>().flipX);
			Vector3 at = background.transform.position;
			Run("wait 1");
			// One second of waiting should shift the background by 50 times its velocity, to three
			// decimals; with a velocity of -0.1 it moves 5 units left.
			Assert.Equal(at.x + 50 * background.Velocity.x, background.transform.position.x, 3);
			// The background is placed at the edge it drifts toward, 40 units out, and is expected
			// to be at the opposite edge afterwards, to the nearest whole unit.
			Run("place Background " + (background.Velocity.x < 0 ? -40 : 40) + " 0");
			Assert.Equal(background.Velocity.x < 0 ? 40 : -40, background.transform.position.x, 0);

			Transform near = Current.transform.Find("Near Terrain");
			Run("press Use Spikes", "axis Horizontal 1");
			// With spikes out and the axis held, the circle rolls away from level, while its Near
			// Terrain child keeps a level rotation.
			Assert.True((Current.transform.rotation * new Vector3(1, 0, 0)).y > 0.01f);
			Assert.Equal(0, (near.rotation * new Vector3(1, 0, 0)).y, 5);
			Assert.Equal(Current.PlayerMovement.Body.velocity.magnitude, Current.transform.Find("Visual").GetComponent<Animator>().GetFloat("speed"));
			Assert.False(GameObject.Find("Database") != null);
		}
	}
}
