/*
 * Checks the power-ups dropped into the stage with Play's Drop helper, what each one does to the
 * player, the HUD and the music, and that an enemy with a drop probability of zero leaves nothing
 * behind. The constructor calls Begin, so each test starts inside the first stage.
 */
using UnityEngine;
using Xunit;

using nope.ld35.character;
using nope.ld35.character.player;
using nope.ld35.example;
using nope.ld35.game;

namespace nope.ld35.tests
{
	public class PowerUpTests : Play
	{
		public PowerUpTests()
		{
			Begin();
		}

		private static string Music { get { return MusicManager.Instance.Source.Playing.name; } }

		[Fact]
		public void HealthAddsALifeAndSpikesAreFixedForTenSeconds()
		{
			Drop("HEALTH");
			Run("touch Circle | HEALTH(Clone)");
			// HEALTH raises the lives from 3 to 4, shows its name, removes itself and plays a
			// one-shot sound.
			Assert.Equal("4", Hud.Lifes.text);
			Assert.Equal("HEALTH", Hud.Notification.text);
			Assert.Null(GameObject.Find("HEALTH(Clone)"));
			Assert.Equal("power-up", GameObject.Find("One shot audio").GetComponent<AudioSource>().Playing.name);

			Drop("SPIKES");
			// Picked up as the square, SPIKES turns the player into the circle with spikes out and
			// switches to its own music, and the skill button no longer triggers the HUD.
			Run("press Shape Square", "touch Square | SPIKES(Clone)");
			ShapeCircle circle = Assert.IsType<ShapeCircle>(Current);
			Assert.True(circle.Spikes.gameObject.activeSelf);
			Assert.Equal("PowerUp", Music);
			Run("press Use Spikes");
			Assert.False(Hud.SkillSpikesAnimator.GetBool("use"));
			// The countdown reads 5 at 4.98 seconds and 1 at 8.98; spikes stay until ten seconds,
			// then the music returns to Main.
			Run("wait 4.98");
			Assert.Equal("SPIKES - 5", Hud.Notification.text);
			Run("wait 4");
			Assert.Equal("SPIKES - 1", Hud.Notification.text);
			Assert.True(circle.Spikes.gameObject.activeSelf);
			Run("wait 1");
			Assert.Equal("SPIKES OUT", Hud.Notification.text);
			Assert.False(circle.Spikes.gameObject.activeSelf);
			Assert.Equal("Main", Music);
		}

		[Fact]
		public void TheExplosionHurtsEnemiesInItsBlastForThreeSeconds()
		{
			Enemy enemy = WaitForObject("Enemy(Clone)").GetComponent<Enemy>();
			Drop("EXPLOSION");
			// One hit from the blast leaves the enemy at 1 life, and a second pick-up of the same
			// explosion is refused.
			Run("touch Circle | EXPLOSION(Clone)", "touch EXPLOSION(Clone)/Explosion | Enemy(Clone)");
			Assert.Equal(1, enemy.Life.Life);
			Assert.NotNull(Program.Run("touch Circle | EXPLOSION(Clone)"));
			Run("wait 3");
			Assert.Null(GameObject.Find("EXPLOSION(Clone)"));
		}

		[Fact]
		public void ADyingEnemyDropsNothingBelowItsProbability()
		{
			// The enemy is killed with two smashes half a second apart, and afterwards no power-up
			// is found in the stage.
			WaitForObject("Enemy(Clone)").GetComponent<PowerUpSpawner>().probability = 0;
			Smash("Enemy(Clone)");
			Run("wait 0.5");
			Smash("Enemy(Clone)");
			Assert.Empty(All<nope.ld35.scenario.PowerUp>());
		}
	}
}
