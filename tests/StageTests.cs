/*
 * Checks how a stage ends: the enemy counter, the gate to the next stage, the final Game End menu,
 * and that play stops there. The constructor sets the arena prefab to one enemy before any test
 * calls Begin, so a single kill clears the stage.
 */
using UnityEngine;
using Xunit;

using nope.ld35.character;
using nope.ld35.example;
using nope.ld35.game;
using nope.ld35.scenario;

namespace nope.ld35.tests
{
	public class StageTests : Play
	{
		public StageTests()
		{
			// The change is made on the prefab, so the stage that Begin builds from it gets a
			// single enemy.
			Scene.Prefabs.Find("The Arena").GetComponent<Stage>().TotalEnemies = 1;
		}

		/// <summary>
		/// Two smashes half a second apart kill an enemy, and the second of waiting lets the kill
		/// take effect.
		/// </summary>
		private static void KillEnemy()
		{
			WaitForObject("Enemy(Clone)");
			Smash("Enemy(Clone)");
			Run("wait 0.5");
			Smash("Enemy(Clone)");
			Run("wait 1");
		}

		/// <summary>
		/// The square's contact takes the player through the first gate, and the circle's contact
		/// takes them through the next one, past the last stage.
		/// </summary>
		private static void ReachTheEnd()
		{
			Begin();
			KillEnemy();
			Run("touch Square | Next Scenario", "touch Circle | Next Scenario");
		}

		[Fact]
		public void KillingTheStagesEnemiesOpensTheWayToTheNextStage()
		{
			Begin();
			GameObject gate = Game.Instance.CurrentStage.nextScenario.gameObject;
			Assert.False(gate.activeSelf);
			KillEnemy();
			Assert.Equal("0", Hud.EnemiesLeft.text);
			Assert.Equal("YOU HAVE PROVED YOUR STRENGTH, GO TO THE NEXT ARENA", Hud.NotificationImportant.text);
			Assert.True(gate.activeSelf);
			Run("touch Square | Next Scenario");
			Assert.Equal("THE WAY OUT", Hud.NotificationImportant.text);
			Assert.False(Hud.EnemiesLeftContainer.gameObject.activeSelf);
		}

		[Fact]
		public void TheCounterStopsAtZero()
		{
			Begin();
			KillEnemy();
			// The notification is cleared first, so an empty text after the second kill shows that
			// the stage-cleared message is not posted again.
			Hud.NotificationImportant.text = "";
			KillEnemy();
			Assert.Equal("0", Hud.EnemiesLeft.text);
			Assert.Equal("", Hud.NotificationImportant.text);
		}

		[Fact]
		public void PastTheLastStageTheGameEndsAndRStartsAgain()
		{
			ReachTheEnd();
			Assert.Equal("Game End", Menu());
			Assert.False(Hud.animator.GetBool("shown"));
			Assert.True(Player.transform.Find("Shapes/Rhomboid/EndParticles").gameObject.activeSelf);
			Run("press r");
			Assert.Equal("none", Menu());
			Assert.Equal("THE ARENA", Hud.NotificationImportant.text);
			Assert.Equal("0", Hud.Score.text);
		}

		[Fact]
		public void QQuitsAtTheEnd()
		{
			ReachTheEnd();
			Run("press q");
			Assert.True(Application.HasQuit);
		}

		[Fact]
		public void NothingHurtsOrSpawnsOnceTheGameHasEnded()
		{
			ReachTheEnd();
			// After 60 seconds at the end, the counts of enemies and spikes are unchanged, and a
			// hit leaves the lives at 3.
			int spawned = All<Enemy>().Length + All<EnemySpike>().Length;
			Run("wait 60");
			Assert.Equal(spawned, All<Enemy>().Length + All<EnemySpike>().Length);
			Player.GetComponent<CharacterLife>().Hit();
			Assert.Equal(3, Player.GetComponent<CharacterLife>().Life);
		}

		[Fact]
		public void APlatformThatFindsNoPlaceIsDropped()
		{
			// A width of 100 for every platform leaves no room to place one, so the stage ends up
			// with none.
			Scene.Prefabs.Find("Platform").GetComponent<Platform>().MaxWidth = 100;
			Scene.Prefabs.Find("Platform").GetComponent<Platform>().MinWidth = 100;
			Begin();
			Assert.Empty(All<Platform>());
		}
	}
}
