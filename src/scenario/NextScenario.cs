/*
 * Trigger that tells Game to load the next scenario whenever a Character-layer collider enters it;
 * each entry advances once.
 */
using UnityEngine;

using nope.ld35.game;

namespace nope.ld35.scenario
{
	public class NextScenario : MonoBehaviour
	{
		public bool ActiveOnInit;

		public Collider2D Collider { get; private set; }

		private void Awake()
		{
			Collider = GetComponent<Collider2D>();
		}

		private void OnTriggerEnter2D( Collider2D collider )
		{
			if( LayerMask.LayerToName(collider.gameObject.layer) == "Character" )
			{
				Game.Instance.NextScenario();
			}
		}
	}	
}
