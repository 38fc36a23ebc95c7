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
			Begin();
			Assert.Equal("none", Menu());
			Assert.Equal("THE ARENA", Hud.NotificationImportant.text);
			Assert.True(Hud.EnemiesLeftContainer.gameObject.activeSelf);
			Assert.Equal("3", Hud.EnemiesLeft.text);
			Assert.Equal("Main", MusicManager.Instance.Source.Playing.name);
			Assert.Equal("3", Hud.Lifes.text);
			Assert.True(Hud.animator.GetBool("shown"));
			Platform[] platforms = All<Platform>();
			Assert.InRange(platforms.Length, 2, 3);
			foreach( Platform platform in platforms )
			{
				Bounds bounds = platform.Base.GetComponent<BoxCollider2D>().bounds;
				Collider2D[] touching = Physics2D.OverlapAreaAll(bounds.min, bounds.max, LayerMask.GetMask("Terrain", "Platform"));
				Assert.Equal(new Collider2D[] { platform.Base.GetComponent<Collider2D>() }, touching);
			}
			Assert.Equal(new Vector2(0, -14), (Vector2)Current.transform.position);
			Assert.IsType<ShapeCircle>(Current);
			Assert.Equal(Current.transform.position, Game.Instance.GameCamera.position);
		}
	}
}
