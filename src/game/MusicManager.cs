/*
 * Plays one background music clip at a time on this object's AudioSource: it starts the intro at
 * Start and switches clips on request.
 */
using UnityEngine;

namespace nope.ld35.game
{
	public class MusicManager : MonoBehaviour
	{
		public static MusicManager Instance { get; private set; }
		
		public AudioSource Source { get; private set; }

		public AudioClip Intro;
		public AudioClip Main;
		public AudioClip PowerUp;
		
		private void Awake()
		{
			Instance = this;
			Source = GetComponent<AudioSource>();
		}

		private void Start()
		{
			PlayIntro();
		}

		public void PlayIntro()
		{
			Play(Intro);
		}

		public void PlayMain()
		{
			Play(Main);
		}

		public void PlayPowerUp()
		{
			Play(PowerUp);
		}

		protected void Play( AudioClip clip )
		{
			// Requesting the clip that is already loaded keeps it playing instead of restarting it
			// from the beginning.
			if( Source.clip != clip )
			{
				Source.clip = clip;
				Source.Play();
			}
		}
	}
}
