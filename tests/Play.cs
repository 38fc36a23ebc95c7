using UnityEngine;
using Xunit;

using nope.ld35.character.player;
using nope.ld35.example;
using nope.ld35.game;
using nope.ld35.ui;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace nope.ld35.tests
{
	/// <summary>
	/// Each test gets the example's scene, woken and run one frame, and drives it with the typed
	/// lines of the example.
	/// </summary>
	public abstract class Play
	{
		protected Play()
		{
			Scene.Load(35);
			Engine.Step();
		}

		protected static void Run( params string[] lines )
		{
			foreach( string line in lines )
				Assert.Null(Program.Run(line));
		}

		/// <summary>
		/// Leaves the main menu and lets the first stage's objects start.
		/// </summary>
		protected static void Begin()
		{
			Run("press x", "wait 0.1");
		}

		/// <summary>
		/// Runs frames until the condition holds, for at most the given game time.
		/// </summary>
		protected static void WaitFor( System.Func<bool> condition, float seconds = 60 )
		{
			for( int frame = 0; !condition(); frame++ )
			{
				Assert.True(frame * Engine.FrameTime < seconds, "waited too long");
				Engine.Step();
			}
		}

		/// <summary>
		/// The first active object of that name, once there is one.
		/// </summary>
		protected static GameObject WaitForObject( string name )
		{
			WaitFor(() => GameObject.Find(name) != null, 300);
			return GameObject.Find(name);
		}

		/// <summary>
		/// The square's smash: the circle turns into the square in the air and touches the target.
		/// </summary>
		protected static void Smash( string target )
		{
			if( Current.Type != ShapeController.SHAPES.SQUARE )
				Run("press Shape Square");
			Run("touch Square | " + target);
			Program.Run("part Square | " + target);
		}

		/// <summary>
		/// Drops a power-up in the stage, as a dying enemy's PowerUpSpawner does.
		/// </summary>
		protected static void Drop( string type )
		{
			GameObject powerUp = Object.Instantiate(Scene.Prefabs.Find(type).gameObject);
			powerUp.transform.parent = Game.Instance.CurrentStage.transform;
		}

		protected static GameUIController Hud { get { return GameUIController.Instance; } }

		protected static ShapeController Player { get { return Game.Instance.GetComponentInChildren<ShapeController>(); } }

		protected static Shape Current { get { return Player.CurrentShape; } }

		protected static T[] All<T>() { return Game.Instance.Scenario.GetComponentsInChildren<T>(); }

		protected static string Menu()
		{
			Transform menu = UIController.Instance.CurrentMenu;
			return menu != null && menu.gameObject.activeSelf ? menu.name : "none";
		}
	}
}
