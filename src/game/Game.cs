/*
 * Runs the game session, exposed through the static Instance: it loads scenario prefabs one at a
 * time under the Scenario child, tracks the score and the pause and end state, and handles the
 * pause-menu keys. StartGame resets the index and the score; NextScenario advances until the list
 * runs out, and then GameEnd follows. Each StartScenario first copies ghost markers from the
 * outgoing scenario into the Ghosts child, which outlives scenario swaps.
 */
using UnityEngine;
using UnityStandardAssets._2D;

using nope.ld35.scenario;
using nope.ld35.character.player;
using nope.ld35.ui;

namespace nope.ld35.game
{
	public class Game : MonoBehaviour
	{
		public static Game Instance { get; private set; }

		public GameObject Ghost;
		public GameObject[] Scenarios;

		public Camera2DFollow CameraFollow { get; private set; }
		public Transform GameCamera { get; private set; }

		public int CurrentScenario { get; private set; }

		public Transform Scenario { get; private set; }
		public Stage CurrentStage { get; private set; }

		public Transform Ghosts { get; private set; }

		public int Score { get; private set; }

		/// <summary>
		/// Pausing is stored only in Time.timeScale, so any code that sets it to zero also counts
		/// as paused.
		/// </summary>
		public bool IsPaused { get { return Time.timeScale == 0f; } }
		public bool IsEnded { get; private set; }

		protected GameObject GetNextScenario()
		{
			if( CurrentScenario >= 0 && CurrentScenario < Scenarios.Length )
			{
				return Scenarios[CurrentScenario];
			}

			return null;
		}

		private void Awake()
		{
			Instance = this;
			Scenario = this.transform.Find("Scenario");
			GameCamera = this.transform.Find("Camera");
			Ghosts = this.transform.FindChild("Ghosts");
			CameraFollow = GameCamera.GetComponent<Camera2DFollow>();
	
			CurrentScenario = 0;
		}
	
		private void Start()
		{
			Score = 0;
			UIController.Instance.ShowMainMenu();
		}

		public void AddScore( int score )
		{
			Score += score;
			GameUIController.Instance.UpdateScore();
		}

		public void ResetScore()
		{
			Score = 0;
			GameUIController.Instance.UpdateScore();
		}
	
		public void StartGame()
		{
			IsEnded = false;

			CurrentScenario = 0;
			ResetScore();

			StartScenario();
		}

		public void NextScenario()
		{
			CurrentScenario++;

			// For example, with three scenarios, finishing index 2 moves to 3, which fails this
			// test and ends the game.
			if( CurrentScenario < Scenarios.Length )
			{
				StartScenario();
			}
			else 
			{
				GameEnd();
			}
		}

		public void StartScenario()
		{
			Resume();
			// Ghosts are gathered before the old scenario children are destroyed, because they are
			// read from those children.
			AddGhosts();

			foreach( Transform child in Scenario.transform )
			{
				// Destroy takes effect at the end of the frame, so the old children still exist
				// while the new scenario is being set up.
				Destroy(child.gameObject);
			}

			GameObject scenario = GetNextScenario();
			if( scenario != null )
			{
				GameObject instance = GameObject.Instantiate(scenario);
				instance.name = scenario.name;
				instance.transform.parent = Scenario;
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localRotation = Quaternion.identity;
				instance.transform.localScale = Vector3.one;

				CurrentStage = instance.GetComponent<Stage>();
				CurrentStage.Initialize();
			}
		}

		public void AddGhosts()
		{
			Ghost[] ghosts = Scenario.GetComponentsInChildren<Ghost>();
			foreach( Ghost ghost in ghosts )
			{
				// Only markers with a sprite become ghosts; each copy keeps the marker's x and y,
				// with z set to 0.
				if( ghost.GetComponent<SpriteRenderer>().sprite != null )
				{
					float x = ghost.transform.position.x;
					float y = ghost.transform.position.y;
					
					GameObject instance = GameObject.Instantiate(this.Ghost);
					instance.transform.parent = this.Ghosts;
					instance.transform.position = new Vector3(x,y,0);
					instance.transform.localScale = Vector3.one;
					instance.transform.rotation = Quaternion.identity;
				}
			}
		}
	
		public void SetTargetCamera( Transform transform )
		{
			CameraFollow.target = transform;
		}
	
		public void Quit()
		{
			Application.Quit();
		}
	
		public void Pause()
		{
			Time.timeScale = 0f;
			UIController.Instance.ShowGameMenu();
		}

		public void Resume()
		{
			Time.timeScale = 1f;
			UIController.Instance.Hide();
		}

		public void GameEnd()
		{
			// The guard makes the end screen and ShowEnd run once per game; StartGame clears the
			// flag.
			if( !IsEnded )
			{
				// Clearing the stage also switches off the pause input handled in Update.
				CurrentStage = null;

				PlayerAnimations player = GetComponentInChildren<PlayerAnimations>();
				if(player != null) player.ShowEnd();
	
				IsEnded = true;
				GameUIController.Instance.Hide();
				UIController.Instance.ShowGameEnd();
			}
		}

		private void Update()
		{
			// Pause keys are read only while a stage is loaded. Update still runs at timeScale
			// zero, so Resume stays reachable.
			if( CurrentStage != null )
			{
				if( IsPaused )
				{
					if( Input.GetButtonUp("Cancel") )
						Resume();
					else if( Input.GetKeyUp("c") )
						Resume();
					else if( Input.GetKeyUp("r") )
						this.StartScenario();
					else if( Input.GetKeyUp("q") )
						this.Quit();
				}
				else if( Input.GetButtonUp("Cancel") )
				{
					Pause();
				}
			}

		}
	}	
}
