/*
 * Trigger that calls Hit on the CharacterLife of each Enemy-layer collider entering it; all other
 * colliders are ignored.
 */
using UnityEngine;

using nope.ld35.character;

namespace nope.ld35.scenario
{
	public class Explosion : MonoBehaviour
	{
		private void OnTriggerEnter2D( Collider2D collider )
		{
			if( LayerMask.LayerToName(collider.gameObject.layer) == "Enemy" )
			{
				CharacterLife life = collider.GetComponent<CharacterLife>();
				if( life != null )
				{
					life.Hit();
				}
			}
		}
	}	
}
