/*
 * Builds the whole game in Load, which is the only public entry. Load resets the engine, seeds the
 * random generator and names layers 8 to 11. It then builds prefab objects under the Prefabs
 * holder and wires them into components through setup actions. Each builder returns its prefab, so
 * a prefab that holds another is built after it: power-ups before the enemy, the enemy before the
 * platform, and platform, player and spikes before the stages. The five roots stay inactive while
 * components are added and configured. They are switched on at the end, so components wake with
 * their fields already set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets._2D;

using nope.ld35.character;
using nope.ld35.character.player;
using nope.ld35.character.player.animations;
using nope.ld35.game;
using nope.ld35.scenario;
using nope.ld35.ui;

namespace nope.ld35.example
{
	/// <summary>
	/// Builds in code what the scene and its prefabs would hold, with blank art and sounds, and
	/// wakes it as the engine wakes a loaded scene.
	/// </summary>
	public static class Scene
	{
		/// <summary>
		/// Layer numbers that Load names, so LayerMask.GetMask can find them by name; Node takes
		/// them as its layer argument.
		/// </summary>
		public const int Character = 8, Enemy = 9, Terrain = 10, Platform = 11;

		/// <summary>
		/// The prefabs, under an inactive holder so that only their copies wake.
		/// </summary>
		public static Transform Prefabs { get; private set; }

		public static void Load( int seed )
		{
			// Resetting first means a second Load starts with no objects, time at zero, cleared
			// input and no quit request.
			Engine.Reset();
			UnityEngine.Random.InitState(seed);
			LayerMask.SetLayerName(Character, "Character");
			LayerMask.SetLayerName(Enemy, "Enemy");
			LayerMask.SetLayerName(Terrain, "Terrain");
			LayerMask.SetLayerName(Platform, "Platform");

			Prefabs = Node(null, "Prefabs").transform;
			GameObject[] powerUps = { PowerUpPrefab(PowerUp.TYPES.HEALTH), PowerUpPrefab(PowerUp.TYPES.EXPLOSION), PowerUpPrefab(PowerUp.TYPES.SPIKES) };
			// The power-ups go into the enemy prefab, and the enemy goes into the platform, which
			// is why the three are built in this order.
			GameObject platform = PlatformPrefab(EnemyPrefab(powerUps));
			GameObject player = PlayerPrefab();
			GameObject[] spikes = { SpikePrefab("Spike", false), SpikePrefab("Invincible Spike", true) };
			GameObject ghost = Node(Prefabs, "Ghost");
			Add<SpriteRenderer>(ghost).sprite = new Sprite("ghost");

			GameObject[] roots = { Node(null, "Game"), Node(null, "UI"), Node(null, "HUD"), Node(null, "Music"), Node(null, "Database") };
			// The setup runs right after AddComponent while the Game root is still inactive. So
			// Ghost and both stage prefabs are in place before the root wakes.
			Add<Game>(roots[0], game => {
				game.Ghost = ghost;
				game.Scenarios = new[] { StagePrefab("The Arena", true, platform, player, spikes), StagePrefab("The Way Out", false, platform, player, spikes) };
			});
			Node(roots[0].transform, "Scenario");
			Add<Camera2DFollow>(Node(roots[0].transform, "Camera"));
			Node(roots[0].transform, "Ghosts");

			Add<UIController>(roots[1]);
			Add<MainMenu>(Menu(roots[1], "Main Menu"));
			Add<GameMenu>(Menu(roots[1], "Game Menu"));
			GameObject gameOver = Menu(roots[1], "Game Over");
			Add<GameOver>(gameOver).Texts = new[] { "Squashed flat", "The shapes were not enough", "Back to the drawing board" };
			Animator gameOverAnimator = Add<Animator>(gameOver);
			// Each time Game Over is activated, AnimationEnableRestart is sent one scaled second
			// later. Setting the "hide" trigger sends AnimationDisable half a second later. An
			// event whose object is inactive when it falls due is dropped.
			gameOverAnimator.AddEvent(null, 1f, animator => animator.SendMessage("AnimationEnableRestart"));
			gameOverAnimator.AddEvent("hide", 0.5f, animator => animator.SendMessage("AnimationDisable"));
			Add<Text>(Node(gameOver.transform, "Text"));
			Add<GameEnd>(Menu(roots[1], "Game End"));

			Add<GameUIController>(roots[2]);
			Add<Animator>(roots[2]);
			// Node reuses path parts that already exist, so Lifes, Score and the three Skills
			// share one "Top Bar/Container". Score starts at "0" and the other texts start empty.
			foreach( string text in new[] { "Top Bar/Container/Life/Lifes", "Top Bar/Container/Score/Score", "Notification", "NotificationImportant", "EnemiesLeft/Count" } )
				Add<Text>(Node(roots[2].transform, text)).text = text.EndsWith("Score") ? "0" : "";
			foreach( string skill in new[] { "Spring", "Box", "Spikes" } )
				Add<Animator>(Node(roots[2].transform, "Top Bar/Container/Skills/" + skill));

			Add<MusicManager>(roots[3], music => {
				music.Intro = new AudioClip("Intro");
				music.Main = new AudioClip("Main");
				music.PowerUp = new AudioClip("PowerUp");
			});
			Add<AudioSource>(roots[3]);
			Add<Database>(roots[4]);

			// The roots wake in the order Game, UI, HUD, Music, Database, so their components
			// activate in that order.
			foreach( GameObject root in roots )
				root.SetActive(true);
		}

		private static GameObject StagePrefab( string title, bool arena, GameObject platform, GameObject player, GameObject[] spikes )
		{
			GameObject stage = Node(Prefabs, title);
			Add<Stage>(stage, s => {
				s.Title = title;
				s.IsArena = arena;
				s.PlatformPrefabs = new[] { platform };
				s.MaxEnemies = 5;
				s.TotalEnemies = 3;
			});
			GameObject background = Node(stage.transform, "Background");
			Add<SpriteRenderer>(background).sprite = new Sprite("background");
			Add<MovingObject>(background);
			Node(stage.transform, "Foreground");
			Node(stage.transform, "Terrain/Platforms");
			// The two paths are rectangles 80 by 50 and 70 by 30, both centred on the stage
			// origin.
			PolygonCollider2D terrain = Add<PolygonCollider2D>(Node(stage.transform, "Terrain/Collision", Terrain));
			terrain.SetPath(0, Rectangle(40, 25));
			terrain.SetPath(1, Rectangle(35, 15));

			// Placed at 30, -13 from the stage origin, and left inactive in the arena stage.
			GameObject next = Node(stage.transform, "Next Scenario", 0, 30, -13);
			Add<NextScenario>(next);
			Add<BoxCollider2D>(next).isTrigger = true;
			next.SetActive(!arena);

			Add<Spawner>(Node(stage.transform, "Spawners/Player", 0, 0, -14), spawner => {
				spawner.IsEnemy = false;
				spawner.characters = new[] { player };
			});
			GameObject spikeSpawner = Node(stage.transform, "Spawners/Enemies/Spikes");
			Add<ScenarioSpawner>(spikeSpawner).characters = spikes;
			Add<ScenarioSpawnerTimer>(spikeSpawner);
			return stage;
		}

		private static GameObject PlatformPrefab( GameObject enemy )
		{
			GameObject platform = Node(Prefabs, "Platform");
			Add<Platform>(platform);
			Add<Spawner>(platform).characters = new[] { enemy };
			Add<SpawnerTimer>(platform);
			Add<EnemyMovementController>(platform).type = EnemyMovementController.TYPES.PLATFORM;
			Add<BoxCollider2D>(Node(platform.transform, "Base", Platform));
			Add<BoxCollider2D>(Node(platform.transform, "Near Collision"));
			Add<SpriteRenderer>(Node(platform.transform, "Column"));
			return platform;
		}

		private static GameObject EnemyPrefab( GameObject[] powerUps )
		{
			GameObject enemy = Node(Prefabs, "Enemy", Enemy);
			SpriteRenderer sprite = Add<SpriteRenderer>(Node(enemy.transform, "Visual"));
			Add<Enemy>(enemy, e => {
				e.flippable = new[] { sprite };
				e.HitClip = new AudioClip("enemy hit");
				e.DeathClip = new AudioClip("enemy death");
				e.AttackClip = new AudioClip("enemy attack");
			});
			Add<CharacterLife>(enemy, life => { life.Hits = 2; life.InvincibleTime = 0.5f; });
			Add<PowerUpSpawner>(enemy, spawner => { spawner.powerUps = powerUps; spawner.probability = 50; });
			Add<Rigidbody2D>(enemy).drag = 2;
			Add<BoxCollider2D>(enemy);
			Add<CircleCollider2D>(enemy);
			Add<AudioSource>(enemy);
			Add<BoxCollider2D>(Node(enemy.transform, "Attack"));
			Add<EnemyAnimation>(sprite.gameObject);
			// Once the "death" trigger is set, AnimationDestroy is sent one second later; the
			// spike's visual uses half a second.
			Add<Animator>(sprite.gameObject).AddEvent("death", 1f, animator => animator.SendMessage("AnimationDestroy"));
			GameObject vision = Node(enemy.transform, "Vision");
			Add<EnemyVision>(vision);
			Add<CircleCollider2D>(vision, collider => { collider.isTrigger = true; collider.radius = 6; });
			return enemy;
		}

		private static GameObject SpikePrefab( string name, bool invincible )
		{
			GameObject spike = Node(Prefabs, name, Enemy);
			Add<EnemySpike>(spike, s => {
				s.IsInvincible = invincible;
				s.HitClip = new AudioClip("spike hit");
				s.DeathClip = new AudioClip("spike death");
			});
			Add<CharacterLife>(spike);
			Add<Rigidbody2D>(spike).isKinematic = true;
			Add<BoxCollider2D>(spike);
			Add<AudioSource>(spike);
			GameObject visual = Node(spike.transform, "Visual");
			Add<SpikeAnimation>(visual);
			Add<Animator>(visual).AddEvent("death", 0.5f, animator => animator.SendMessage("AnimationDestroy"));
			return spike;
		}

		private static GameObject PowerUpPrefab( PowerUp.TYPES type )
		{
			GameObject powerUp = Node(Prefabs, type.ToString());
			// This is the only clip in the scene given a length; every other clip keeps a length
			// of 0.
			Add<PowerUp>(powerUp, p => { p.Type = type; p.clip = new AudioClip("power-up") { length = 1f }; });
			Add<AudioSource>(powerUp);
			Add<CircleCollider2D>(powerUp).isTrigger = true;
			// Every power-up gets all three icons, whatever its type.
			foreach( string icon in new[] { "Health", "Explosion", "Spikes" } )
				Add<SpriteRenderer>(Node(powerUp.transform, "Visual/" + icon)).sprite = new Sprite(icon);
			GameObject explosion = Node(powerUp.transform, "Explosion");
			Add<Explosion>(explosion);
			Add<CircleCollider2D>(explosion, collider => { collider.isTrigger = true; collider.radius = 4; });
			explosion.SetActive(false);
			return powerUp;
		}

		private static GameObject PlayerPrefab()
		{
			GameObject player = Node(Prefabs, "Player");
			Add<CharacterLife>(player, life => { life.Hits = 3; life.InvincibleTime = 2; });
			Animator animator = Add<Animator>(player);
			Add<PlayerAnimations>(player, p => { p.HitClip = new AudioClip("player hit"); p.DeathClip = new AudioClip("player death"); });
			Add<ShapeController>(player);
			Add<AudioSource>(player);
			Node(player.transform, "HitParticles");
			GameObject death = Node(player.transform, "Death");
			Add<Ghost>(death);
			Add<SpriteRenderer>(death);
			// Once "death" is set, the first event swaps the Death child's sprite at the next
			// event pass, because its delay is 0. The second event sends AnimationShowGameOver a
			// second later. Either is dropped if the player is inactive by then.
			animator.AddEvent("death", 0f, a => a.transform.Find("Death").GetComponent<SpriteRenderer>().sprite = new Sprite("dead"));
			animator.AddEvent("death", 1f, a => a.SendMessage("AnimationShowGameOver"));

			GameObject circle = ShapeObject<ShapeCircle>(player, "Circle");
			Add<CircleAnimations>(circle.transform.Find("Visual").gameObject);
			Node(circle.transform, "Visual/Spring");
			// ShapeObject already made "Near Terrain", so Find succeeds here.
			Add<NoRotation>(circle.transform.Find("Near Terrain").gameObject);
			// The spikes sit on the Character layer, tagged PlayerAttack, and start switched off.
			// Program's status line reports them as "spikes out" once they are active.
			GameObject spikes = Node(circle.transform, "Spikes", Character);
			spikes.tag = "PlayerAttack";
			Add<CircleCollider2D>(spikes).radius = 0.8f;
			spikes.SetActive(false);
			ShapeObject<ShapeSquare>(player, "Square").SetActive(false);
			ShapeObject<ShapeRhomboid>(player, "Rhomboid").SetActive(false);
			return player;
		}

		private static GameObject ShapeObject<T>( GameObject player, string name ) where T : Shape
		{
			// The first shape creates "Shapes" and later shapes reuse it. Only the shape object
			// gets the Character layer, while "Shapes" stays at layer 0.
			GameObject obj = Node(player.transform, "Shapes/" + name, Character);
			obj.tag = "PlayerHittable";
			Add<T>(obj);
			GameObject visual = Node(obj.transform, "Visual");
			SpriteRenderer sprite = Add<SpriteRenderer>(visual);
			sprite.sprite = new Sprite(name);
			Add<Animator>(visual);
			Add<Movement>(obj).flippable = new[] { sprite };
			Add<Rigidbody2D>(obj);
			// The collider follows the shape type: a circle collider for ShapeCircle and a box
			// collider for the others.
			if( typeof(T) == typeof(ShapeCircle) ) Add<CircleCollider2D>(obj);
			else Add<BoxCollider2D>(obj);
			GameObject near = Node(obj.transform, "Near Terrain");
			Add<ShapeNearTerrain>(near);
			Add<CircleCollider2D>(near, collider => { collider.isTrigger = true; collider.radius = 1.5f; });
			Node(obj.transform, "EndParticles").SetActive(false);
			return obj;
		}

		private static GameObject Menu( GameObject ui, string name )
		{
			GameObject menu = Node(ui.transform, name);
			menu.SetActive(false);
			return menu;
		}

		private static Vector2[] Rectangle( float halfWidth, float halfHeight )
		{
			// Corners run from bottom-left round to top-left. For example, (40, 25) gives
			// (-40,-25), (40,-25), (40,25), (-40,25).
			return new[] { new Vector2(-halfWidth, -halfHeight), new Vector2(halfWidth, -halfHeight), new Vector2(halfWidth, halfHeight), new Vector2(-halfWidth, halfHeight) };
		}

		/// <summary>
		/// Finds or makes the objects along a path; a new root starts inactive.
		/// </summary>
		private static GameObject Node( Transform parent, string path, int layer = 0, float x = 0, float y = 0 )
		{
			Transform current = parent;
			// With a null parent the first name is never looked up, so each such call makes a new
			// inactive root even if one with that name exists. Under a parent, existing children
			// are found by name and reused.
			foreach( string name in path.Split('/') )
			{
				Transform found = current == null ? null : current.Find(name);
				if( found == null )
				{
					GameObject obj = new GameObject(name);
					if( current == null ) obj.SetActive(false);
					else obj.transform.parent = current;
					obj.transform.localPosition = Vector3.zero;
					found = obj.transform;
				}
				current = found;
			}
			// Only the last object on the path gets the layer and the position, and the position
			// is local to its parent. Created intermediate objects keep layer 0 and sit at their
			// parent's origin. Calling Node again on an existing path resets both values.
			current.gameObject.layer = layer;
			current.localPosition = new Vector3(x, y, 0);
			return current.gameObject;
		}

		private static T Add<T>( GameObject obj, Action<T> setup = null ) where T : Component
		{
			// The setup runs on the new component before it is returned, so its fields are set
			// before the caller adds anything else.
			T component = obj.AddComponent<T>();
			if( setup != null ) setup(component);
			return component;
		}
	}
}
