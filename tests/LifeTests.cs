/*
 * Checks the player's lives, the invincibility between hits, death and the Game Over menu,
 * including how the menu restarts the stage. Each test starts inside the first stage because the
 * constructor calls Begin.
 */
using UnityEngine;
using Xunit;

using nope.ld35.character;
using nope.ld35.game;
using nope.ld35.scenario;
using nope.ld35.ui;

namespace nope.ld35.tests
{
	public class LifeTests : Play
	{
		public LifeTests()
		{
			Begin();
		}

		/// <summary>
		/// Waits up to 300 seconds of game time for a spike enemy, then starts and ends a contact
		/// between the circle and the first one found, which costs one life.
		/// </summary>
		private static string HitBySpike()
		{
			WaitFor(() => All<EnemySpike>().Length > 0, 300);
			string spike = All<EnemySpike>()[0].name;
			Run("touch Circle | " + spike, "part Circle | " + spike);
			return spike;
		}

		/// <summary>
		/// Takes the three lives with hits two seconds apart, so that each falls outside the
		/// invincibility after the previous one, and returns the position just before the final
		/// hit.
		/// </summary>
		private static Vector3 Die()
		{
			string spike = HitBySpike();
			Run("wait 2", "touch Circle | " + spike, "part Circle | " + spike, "wait 2");
			Vector3 at = Current.transform.position;
			Run("touch Circle | " + spike);
			return at;
		}

		[Fact]
		public void HitsTakeLifesWithInvincibilityBetweenAndDeathEndsOnGameOver()
		{
			string spike = HitBySpike();
			Assert.Equal("2", Hud.Lifes.text);
			// A second hit straight after the first finds the player invincible and leaves the
			// lives at 2.
			Run("touch Circle | " + spike, "part Circle | " + spike);
			Assert.Equal("2", Hud.Lifes.text);
			Run("wait 2", "touch Circle | " + spike, "part Circle | " + spike, "wait 2", "touch Circle | " + spike);
			Assert.Equal("0", Hud.Lifes.text);
			Assert.False(Player.transform.Find("Shapes").gameObject.activeSelf);
			Assert.False(Hud.animator.GetBool("shown"));
			Assert.Same(Player.transform.Find("Death"), Game.Instance.CameraFollow.target);
			// The Game Over menu is not yet shown half a second after death, and is shown after a
			// full second.
			Run("wait 0.5");
			Assert.Equal("none", Menu());
			Run("wait 0.5");
			Assert.Equal("Game Over", Menu());
		}

		[Fact]
		public void GameOverRestartsTheStageOnAKeyOnceItAllows()
		{
			Stage stage = Game.Instance.CurrentStage;
			Vector3 at = Die();
			Run("wait 1.1");
			GameOver gameOver = UIController.Instance.GameOver.GetComponent<GameOver>();
			Assert.Contains(gameOver.Title.text, System.Array.ConvertAll(gameOver.Texts, text => text.ToUpper()));
			// A key pressed soon after the menu appears is ignored; only the second press, 1.1
			// seconds later, restarts the stage.
			Run("press x", "wait 1.1");
			Assert.Equal("Game Over", Menu());
			Run("press x", "wait 0.6");
			Assert.Equal("none", Menu());
			Assert.NotSame(stage, Game.Instance.CurrentStage);
			Assert.Equal("THE ARENA", Hud.NotificationImportant.text);
			Assert.Equal("0", Hud.Score.text);
			Assert.Equal("3", Hud.Lifes.text);
			// The restart leaves a ghost sprite at the exact spot where the player died.
			Assert.Equal(at, Game.Instance.Ghosts.GetComponentsInChildren<SpriteRenderer>()[0].transform.position);
		}

		[Fact]
		public void GameOverFallsBackToItsOwnTitle()
		{
			// With no titles to pick from, the menu shows its built-in title.
			UIController.Instance.GameOver.GetComponent<GameOver>().Texts = new string[0];
			Die();
			Run("wait 1");
			Assert.Equal("YOU DIED LIKE A RAT", UIController.Instance.GameOver.GetComponent<GameOver>().Title.text);
		}
	}
}
