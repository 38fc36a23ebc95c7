/*
 * Calls the spawner again and again after random waits between MinTime and MaxTime, drawing a new
 * wait each time. It stops for good once the game has ended.
 */
using UnityEngine;
using System.Collections;

using nope.ld35.game;

namespace nope.ld35.scenario
{
	public class ScenarioSpawnerTimer : MonoBehaviour
	{
		public float MinTime = 5;
		public float MaxTime = 30;

		public ScenarioSpawner spawner { get; private set; }

		public float NextTime { get; private set; }
	
		private void Awake()
		{
			spawner = GetComponent<ScenarioSpawner>();
		}
	
		private void Start()
		{
			StartTimer();
		}

		protected void StartTimer()
		{
			NextTime = UnityEngine.Random.Range(MinTime, MaxTime);
			StartCoroutine(Timer());
		}

		protected IEnumerator Timer()
		{
			// WaitForSeconds uses scaled time, so the wait halts while the game is paused.
			yield return new WaitForSeconds(NextTime);
			
			if( !Game.Instance.IsEnded )
			{
				spawner.Spawn();
				
				StartTimer();
			}
		}
	}
}
