/*
 * Reads commands from standard input one line at a time and prints a status line after each one.
 * Main loads the scene with a seed and advances one frame before the first print. It then hands
 * each non-blank line to Run. Run returns an error string for a bad line, and Main prints that
 * string in place of the status. Every accepted command except wait applies its change and then
 * advances exactly one frame; wait advances its own count of frames.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

using nope.ld35.character;
using nope.ld35.character.player;
using nope.ld35.game;
using nope.ld35.scenario;
using nope.ld35.ui;

namespace nope.ld35.example
{
	/// <summary>
	/// The host's part: loads the scene, then runs the frames from typed lines, as the keyboard and
	/// the physics would give them, and prints what the screen shows after each line.
	/// </summary>
	public static class Program
	{
		public static void Main( string[] args )
		{
			// Seeds with 35 when no argument is given; a non-numeric argument makes int.Parse
			// throw before anything loads.
			Scene.Load(args.Length > 0 ? int.Parse(args[0]) : 35);
			Engine.Step();
			Console.WriteLine(Screen());
			string line;
			// HasQuit is tested before the read, so once a command makes the game quit, the loop
			// ends without waiting for another line.
			while( !Application.HasQuit && (line = Console.ReadLine()) != null )
			{
				if( line.Trim().Length == 0 )
					continue;
				string error = Run(line.Trim());
				Console.WriteLine(error ?? Screen());
			}
		}

		/// <summary>
		/// Runs one typed line; returns what was wrong with it, or null.
		/// </summary>
		public static string Run( string line )
		{
			// Splits only at the first space, so the verb is words[0] and everything after it is
			// rest. For example, "place Invincible Spike 4 -2" gives the verb place and the rest
			// "Invincible Spike 4 -2", keeping names with spaces whole.
			string[] words = line.Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			string[] values = rest.Split(' ');
			float number;
			switch( words[0] )
			{
			case "press":
				// The whole rest is one name, and it reads as released only during the single step
				// that follows, because each step clears pressed names at its end.
				Input.Press(rest);
				break;
			case "axis":
				if( values.Length != 2 || !float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number) )
					return "usage: axis Horizontal|Vertical -1..1";
				CrossPlatformInputManager.SetAxis(values[0], Mathf.Max(-1f, Mathf.Min(1f, number)));
				break;
			case "wait":
				if( !float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number) )
					return "usage: wait SECONDS";
				// Runs Math.Round(seconds / 0.02) steps, so "wait 1" is 50 steps. "wait 0.01"
				// rounds 0.5 down to 0 steps, and a negative time runs none. It returns here so no
				// extra step follows.
				Engine.Run(number);
				return null;
			case "touch":
			case "part":
				string[] names = rest.Split('|');
				Collider2D a = names.Length == 2 ? FindCollider(names[0].Trim()) : null;
				Collider2D b = names.Length == 2 ? FindCollider(names[1].Trim()) : null;
				if( a == null || b == null )
					return "no active object with a collider by that name: " + rest;
				if( !Physics2D.Contact(a, b, words[0] == "touch") )
					return "no contact: a collider is off or the pair is ignored";
				break;
			case "place":
				// Stands in for gravity and collision response, which the stand-in does not simulate.
				GameObject obj = values.Length >= 3 ? GameObject.Find(string.Join(" ", values, 0, values.Length - 2)) : null;
				if( obj == null || !float.TryParse(values[values.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) || !float.TryParse(values[values.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y) )
					return "usage: place NAME X Y";
				obj.transform.position = new Vector3(x, y, 0);
				break;
			default:
				return "unknown line: " + line;
			}
			Engine.Step();
			return null;
		}

		private static Collider2D FindCollider( string name )
		{
			GameObject obj = GameObject.Find(name);
			// Gives null both for a missing object and for one without a Collider2D; Run reports
			// both with one message.
			return obj == null ? null : obj.GetComponent<Collider2D>();
		}

		/// <summary>
		/// One line of what the screen shows.
		/// </summary>
		public static string Screen()
		{
			Transform menu = UIController.Instance.CurrentMenu;
			GameUIController hud = GameUIController.Instance;
			Game game = Game.Instance;
			ShapeController player = game.GetComponentInChildren<ShapeController>();
			string shape = "none";
			if( player != null && player.CurrentShape != null )
			{
				Shape current = player.CurrentShape;
				Transform spikes = current.transform.Find("Spikes");
				// Shows "dead" while the current shape's object is inactive in the hierarchy.
				// Otherwise it shows the type, the position with z dropped by the cast, the
				// velocity and the tag, plus "spikes out" when its Spikes child is active.
				shape = !current.gameObject.activeInHierarchy ? "dead" : current.Type + " at " + (Vector2)current.transform.position
					+ " moving " + current.PlayerMovement.Body.velocity + ", " + current.gameObject.tag + (spikes != null && spikes.gameObject.activeSelf ? ", spikes out" : "");
			}
			AudioClip music = MusicManager.Instance.Source.Playing;
			return string.Format("menu: {0} | hud: {1}, lifes {2}, score {3}, enemies left {4}, notice \"{5}\", important \"{6}\" | stage: {7} | player: {8} | music: {9} | enemies {10}, spikes {11}, power-ups {12}, ghosts {13}{14}{15}",
				menu != null && menu.gameObject.activeSelf ? menu.name : "none",
				hud.animator.GetBool("shown") ? "shown" : "hidden", hud.Lifes.text, hud.Score.text,
				hud.EnemiesLeftContainer.gameObject.activeSelf ? hud.EnemiesLeft.text : "-",
				hud.Notification.text, hud.NotificationImportant.text,
				game.CurrentStage != null ? game.CurrentStage.Title : "none", shape,
				music != null ? music.name : "none",
				game.Scenario.GetComponentsInChildren<Enemy>().Length, game.Scenario.GetComponentsInChildren<EnemySpike>().Length,
				game.Scenario.GetComponentsInChildren<PowerUp>().Length, game.Ghosts.GetComponentsInChildren<SpriteRenderer>().Length,
				game.IsPaused ? " | paused" : "", Application.HasQuit ? " | quit" : "");
		}
	}
}
