using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace SelbeRio.Sound
{
	/// <summary>
	/// Sound has an asociated listener.
	/// If a listener gets destroyed the sound gets destroyed also
	/// </summary>
	public class AudibleSound
	{
		public delegate void AudibleSoundDelegate (AudibleSound sound);

		/// <summary>
		/// Triggered when sound does not loop and gets completed
		/// Loop triggers no events
		/// </summary>
		public event AudibleSoundDelegate SoundComplete;

		private SoundClip _sound;
		private Coroutine dispatcher;
		private AudioSource source;
		private GameObject targetGameObject;
		private SoundManagerEventProccessor proccessor;

		#region Properties
		public bool loop
		{
			get
			{
				if (source == null) return false;
				return source.loop;
			}
			set
			{
				if (source == null)
				{
					Debug.LogError ("Cannot set loop, source does not yet exist. (Call play first)");
					return;
				}

				source.loop = value;
			}
		}

		private bool _updateVolumeFromLayer = true;

		public bool UpdateVolumeFromLayer
		{
			get { return _updateVolumeFromLayer; }
			set
			{
				_updateVolumeFromLayer = value;

				//---cleanup preveous subscriptions
				if (value)
				{
					_sound.ParentLayer.VolumeChangedEvent -= HandleVolumeChangedEvent;
					_sound.ParentLayer.VolumeChangedEvent += HandleVolumeChangedEvent;
				}
				else
				{
					try
					{
						_sound.ParentLayer.VolumeChangedEvent -= HandleVolumeChangedEvent;
					}
					catch
					{

					}
				}
			}
		}

		/// <summary>
		/// Is the Sound acctualy playing.
		/// Change this by either calling play or pause
		/// </summary>
		public bool isPlaying
		{
			get
			{
				if (source == null)
					return false;
				return source.isPlaying;
			}
		}

		/// <summary>
		/// The length of this sound
		/// </summary>
		public float Length
		{
			get
			{
				return _sound.Clip.length;
			}
		}

		public float ActualVolume
		{
			get
			{
				return source.volume;
			}
			set
			{
				source.volume = value;
			}
		}

		/// <summary>
		/// Get the position relative to the start of this sound
		/// Or set by resetting the source
		/// </summary>
		public float Position
		{
			get
			{
				return source.time;
			}
			set
			{
				//---If outside the length of the sound ditch
				float pos = value;

				//--prevent pos that is longer that this clip
				if (pos > _sound.Length)
					pos = _sound.Length;
				source.time = pos;

				//---stop old coroutine and start another if there and the sound plays (Play starts one on resume)
				if (dispatcher != null && source.isPlaying)
				{
					proccessor.StopCoroutine (dispatcher);
					dispatcher = proccessor.StartCoroutine (dispatchCompleteEvent ());
				}
			}
		}

		/// <summary>
		/// Manages the control of volume over the sound
		/// Basicly enforces the parrent layer volume
		/// </summary>
		/// <param name="newVolume"></param>
		private void HandleVolumeChangedEvent (float newVolume)
		{
			if (source != null)
				source.volume = newVolume * _sound.RelativeVolume;
			else //---Unsubscribe
			{
				_sound.ParentLayer.VolumeChangedEvent -= HandleVolumeChangedEvent;
				//---remove it so it doesn't have any more memory leekes
				SoundManager.getInstance ().currentlyPlayingSounds.Remove (this);
			}

		}

		/// <summary>
		/// Returns the parent SoundClip class reference
		/// </summary>
		public SoundClip Sound
		{
			get { return _sound; }
		}

		/// <summary>
		/// Returns the Name of this sound. It is the name of the clip
		/// </summary>
		public string Name
		{
			get { return _sound.Name; }
		}
		#endregion

		/// <summary>
		/// A reference to the sound to be played and its parent GameObject
		/// </summary>
		public AudibleSound (SoundClip sound, GameObject target)
		{
			try
			{
				_sound = sound;
				targetGameObject = target;
				proccessor = target.GetComponent<SoundManagerEventProccessor> ();
				//---Subscribe to handle volume events
				_sound.ParentLayer.VolumeChangedEvent += HandleVolumeChangedEvent;

				if (proccessor == null)
					proccessor = target.AddComponent<SoundManagerEventProccessor> ();

				//---Start playing
				Play ();
			}
			catch
			{
				Debug.LogWarning ("Sound contruction failed!");
			}
		}

		/// <summary>
		/// Stars playing the clip bounded to this instance
		/// </summary>
		public void Play ()
		{
			//--- for some reason the playing failed constructing and further
			if (proccessor == null)
			{
				Debug.LogWarning ("Dew to construcor failure sound cannot play!");
				return;
			}

			#region add to playing
			if (!SoundManager.getInstance ().currentlyPlayingSounds.Contains (this))
			{
				SoundManager.getInstance ().currentlyPlayingSounds.Add (this);
			}
			#endregion

			if (source == null)
			{
				//---Add source and configure it
				source = targetGameObject.AddComponent<AudioSource> ();
				source.clip = _sound.Clip;

				//---route to mixer
				if (SoundManager.mixer != null)
				{
					source.outputAudioMixerGroup = SoundManager.mixer;
				}

				source.volume = _sound.ParentLayer.Volume * _sound.RelativeVolume;
			}

			//---Play
			source.loop = loop;
			source.Play ();
			//---stop the old coroutine, if any, so only the new one completes
			if (dispatcher != null)
				proccessor.StopCoroutine (dispatcher);
			dispatcher = proccessor.StartCoroutine (dispatchCompleteEvent ());
		}

		/// <summary>
		/// Breaks the method so it doesn't last longer than it should 
		/// </summary>
		/// <returns></returns>
		IEnumerator dispatchCompleteEvent ()
		{
			yield return new WaitForSeconds (_sound.Clip.length - source.time);

			//---Dispatch only if it doesn't loop
			if (!loop)
			{
				SoundManager.getInstance ().currentlyPlayingSounds.Remove (this);
				if (SoundComplete != null) SoundComplete (this);
			}
		}

		/// <summary>
		/// Pauses the sound specified
		/// </summary>
		/// <param name="removeFromPlaying">Determines if we need to remove this sound from the play list of the global SoundManager</param>
		public void Pause (bool removeFromPlaying = false)
		{
			if (source == null) return;
			source.Pause ();
			if (removeFromPlaying)
			{
				SoundManager.getInstance ().currentlyPlayingSounds.Remove (this);
			}

			proccessor.StopCoroutine (dispatcher);
		}

		/// <summary>
		/// Stops and removes the sound from the SoundManager
		/// </summary>
		public void Stop ()
		{
			//---This might not yet exist
			try
			{
				if (dispatcher != null)
					proccessor.StopCoroutine (dispatcher);
			}
			catch
			{

			}

			SoundManager.getInstance ().currentlyPlayingSounds.Remove (this);

			if (source == null) return;
			source.Stop ();
		}

		/// <summary>
		/// Destroys this sound
		/// </summary>
		public void CleanUp ()
		{
			if (source != null)
			{
				UnityEngine.Object.Destroy (source);
				source = null;
			}
		}

	}
}
