/*
 * Plays the scene afresh for each test and checks enemies and spikes: spawning on platforms up to
 * the stage's cap, the idle, moving and attacking states, hurting and being hurt by the player's
 * shapes, and drops on death. Each test waits for a spawned clone by its "(Clone)" name. It then
 * drives the scene through Run commands that wait, place the Circle, report touches and partings
 * between colliders, and press inputs. Finally it asserts on component state and the HUD texts.
 */
using UnityEngine;
using Xunit;

using nope.ld35.character;
using nope.ld35.game;
using nope.ld35.scenario;

namespace nope.ld35.tests
{
	public class EnemyTests : Play
	{
		public EnemyTests()
		{
			// xUnit builds a new instance for every test, so Begin runs once before each one.
			Begin();
		}

		[Fact]
		public void PlatformsSpawnEnemiesAboveThemUpToTheStageCap()
		{
			Enemy enemy = WaitForObject("Enemy(Clone)").GetComponent<Enemy>();
			Platform platform = enemy.GetComponentInParent<Platform>();
			Assert.Same(platform.GetComponent<EnemyMovementController>(), enemy.Controller);
			// The last argument is a precision of 3 decimal places, so the enemy must stand one
			// unit above its platform to that precision.
			Assert.Equal(platform.transform.position.y + 1, enemy.transform.position.y, 3);
			Run("wait 300");
			Assert.Equal(Game.Instance.CurrentStage.MaxEnemies, All<Enemy>().Length);
		}

		[Fact]
		public void EnemiesWanderThenChaseAndAttackThePlayerInSight()
		{
			Enemy enemy = WaitForObject("Enemy(Clone)").GetComponent<Enemy>();
			Assert.Equal(Enemy.STATES.IDLE, enemy.CurrentState);
			WaitFor(() => enemy.CurrentState == Enemy.STATES.MOVING);
			Assert.Equal(enemy.Controller.platform.transform.position.y + 1, enemy.MovingDestination.y, 3);
			WaitFor(() => enemy.CurrentState == Enemy.STATES.IDLE);
			// The Circle is put one unit to the enemy's right, and a touch with the enemy's Vision
			// collider is reported.
			Run("place Circle " + (enemy.transform.position.x + 1) + " " + enemy.transform.position.y, "touch Vision | Circle");
			Assert.Equal(Enemy.STATES.ATTACKING, enemy.CurrentState);
			Run("wait 2");
			Assert.Equal("2", Hud.Lifes.text);
			Assert.True(Current.PlayerMovement.Body.velocity.x > 0);
			WaitFor(() => enemy.CurrentState == Enemy.STATES.PLAYER_VISIBLE, 2.1f);
			Run("wait 0.5");
			Assert.True(enemy.Body.velocity.x > 0);
			Run("place Circle " + (enemy.transform.position.x - 8) + " " + enemy.transform.position.y, "wait 0.5");
			Assert.True(enemy.Body.velocity.x < 0);
			Run("part Vision | Circle");
			Assert.Equal(Enemy.STATES.IDLE, enemy.CurrentState);
			// After seeing the player and losing sight again, and a wait of 4.1, either wandering
			// state is accepted.
			Run("place Circle " + (enemy.transform.position.x + 1) + " " + enemy.transform.position.y, "touch Vision | Circle", "part Vision | Circle", "wait 4.1");
			Assert.True(enemy.CurrentState == Enemy.STATES.IDLE || enemy.CurrentState == Enemy.STATES.MOVING);
		}

		[Fact]
		public void TheSquareScoresStunsAndKillsEnemies()
		{
			Enemy enemy = WaitForObject("Enemy(Clone)").GetComponent<Enemy>();
			// Set to 100 so that the killing smash leaves exactly one PowerUp, which Assert.Single
			// then checks.
			enemy.GetComponent<PowerUpSpawner>().probability = 100;
			Smash("Enemy(Clone)");
			Assert.Equal("200", Hud.Score.text);
			// The first smash scores 200 and stuns the enemy, leaving it 1 life. The second smash,
			// after 0.5, kills it.
			Assert.Equal(1, enemy.Life.Life);
			Assert.Equal(Enemy.STATES.WAIT_STUN, enemy.CurrentState);
			Run("wait 0.5");
			Smash("Enemy(Clone)");
			Assert.Equal("2", Hud.EnemiesLeft.text);
			Assert.True(enemy.animator.GetBool("death"));
			Assert.Equal("enemy death", enemy.Source.Playing.name);
			Assert.Single(All<PowerUp>());
			Assert.Equal(enemy.transform.position, All<PowerUp>()[0].transform.position);
			Run("touch Enemy(Clone)/Vision | Square");
			Assert.NotEqual(Enemy.STATES.PLAYER_VISIBLE, enemy.CurrentState);
			Run("wait 1");
			// This relies on the overloaded ==, which counts the destroyed enemy as null.
			Assert.True(enemy == null);
		}

		[Fact]
		public void TerrainSpikesHurtOrAreHurtButInvincibleOnesAlwaysBounce()
		{
			EnemySpike spike = WaitForObject("Spike(Clone)").GetComponent<EnemySpike>();
			Vector2[] edge = Game.Instance.CurrentStage.Collider.GetPath(1);
			// The spike must sit on a vertex of the stage's path 1. Its local x axis must point
			// against that edge's direction.
			int from = System.Array.IndexOf(edge, (Vector2)spike.transform.position);
			Assert.True(from >= 0);
			Vector2 along = edge[from + 1] - edge[from];
			Assert.Equal(-along.normalized.x, (spike.transform.rotation * new Vector3(1, 0, 0)).x, 3);
			Run("touch Circle | Spike(Clone)");
			Assert.Equal("2", Hud.Lifes.text);
			Smash("Spike(Clone)");
			Assert.Equal("500", Hud.Score.text);
			Assert.Equal("2", Hud.EnemiesLeft.text);
			Run("wait 0.5");
			Assert.True(spike == null);

			EnemySpike invincible = WaitForObject("Invincible Spike(Clone)").GetComponent<EnemySpike>();
			Run("wait 2");
			Vector2 before = Current.PlayerMovement.Body.velocity;
			Smash("Invincible Spike(Clone)");
			Assert.Equal("1", Hud.Lifes.text);
			Assert.NotEqual(before, Current.PlayerMovement.Body.velocity);
			// Even with the Square's Spikes in use, touching the invincible spike costs a life,
			// leaves the score unchanged and keeps the spike alive.
			Run("wait 2", "press Shape Square", "press Use Spikes", "touch Circle/Spikes | Invincible Spike(Clone)");
			Assert.Equal("0", Hud.Lifes.text);
			Assert.Equal("500", Hud.Score.text);
			Assert.True(invincible != null);
		}
	}
}
