/*
 * Pickup whose Type chooses both the visual child that is shown and the effect applied when a
 * Character-layer collider enters. Apply plays the clip and posts the type name as a UI
 * notification. HEALTH and SPIKES then send a message to the player's PlayerAnimations hierarchy
 * and destroy the pickup at once. EXPLOSION instead runs a timed blast and destroys the pickup
 * afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using nope.ld35.character;
using nope.ld35.character.player;
using nope.ld35.ui;

namespace nope.ld35.scenario
{
	public class PowerUp : MonoBehaviour 
	{
		public enum TYPES
		{
			HEALTH, EXPLOSION, SPIKES
		}

		public AudioClip clip;
		public TYPES Type;

		public Transform Health { get; private set; }
		public Transform Explosion { get; private set; }
		public Transform Spikes { get; private set; }

		public AudioSource Source { get; private set; }

		private void Awake()
		{
			Health = transform.FindChild("Visual/Health");
			Explosion = transform.FindChild("Visual/Explosion");
			Spikes = transform.FindChild("Visual/Spikes");

			Source = GetComponent<AudioSource>();
		}
	
		private void Start()
		{
			Init();
		}

		public void Init()
		{
			// All visuals are hidden first, so exactly one matches Type, even if Init is called
			// again.
			Health.gameObject.SetActive(false);
			Explosion.gameObject.SetActive(false);
			Spikes.gameObject.SetActive(false);

			if( Type == TYPES.HEALTH )
			{
				Health.gameObject.SetActive(true);
			}
			else if( Type == TYPES.EXPLOSION )
			{
				Explosion.gameObject.SetActive(true);
			}
			else if( Type == TYPES.SPIKES )
			{
				Spikes.gameObject.SetActive(true);
			}
		}

		protected void Apply( Transform player )
		{
			if( clip != null )
			{
				// Played from an object of its own, as this one may be destroyed in this frame.
				AudioSource.PlayClipAtPoint(clip, transform.position);
			}

			// Enum ToString gives the member name, so the notification reads HEALTH, EXPLOSION or
			// SPIKES.
			GameUIController.Instance.Notificate(Type.ToString());

			if( Type == TYPES.HEALTH )
			{
				player.GetComponentInParent<PlayerAnimations>().SendMessage("OnHealthUp");
				Destroy(gameObject);
			}
			else if( Type == TYPES.EXPLOSION )
			{
				StartCoroutine(RutineExplosion());
			}
			else if( Type == TYPES.SPIKES )
			{
				// The broadcast reaches the children of the PlayerAnimations object; OnSpikesFixed
				// is the message ShapeController handles.
				player.GetComponentInParent<PlayerAnimations>().BroadcastMessage("OnSpikesFixed");
				Destroy(gameObject);
			}
		}

		public IEnumerator RutineExplosion()
		{
			// Disabling the collider stops further pickups during the three-second blast before
			// destruction.
			GetComponent<Collider2D>().enabled = false;
			transform.FindChild("Explosion").gameObject.SetActive(true);
			yield return new WaitForSeconds(3);
			Destroy(this.gameObject);
		}

		private void OnTriggerEnter2D( Collider2D collider )
		{
			if( LayerMask.LayerToName(collider.gameObject.layer) == "Character" )
			{
				Apply(collider.transform);
			}
		}
	}
}
