using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace SelbeRio.Sound
{
	[System.Serializable]
	/// <summary>
	/// SoundLayer handles sounds for a specific category. Say: ButtonSounds, ClickSounds etc,
	/// This class has nothing playing functionality related. Only volume an positioning related functionality
	/// </summary>
	public class SoundLayer
	{
		/// <summary>
		/// A string identifier
		/// </summary>
		[SerializeField]
		string _name;

		/// <summary>
		/// Global volume
		/// </summary>
		[SerializeField]
		float _volume;

		/// <summary>
		/// A delegate to handle volume changed event.
		/// Use it for debug or such
		/// </summary>
		/// <param name="newVolume">the new volume set</param>
		public delegate void VolumeDelegate (float newVolume);

		/// <summary>
		/// Triggers when the new volume is set in the Volume Property
		/// </summary>
		public event VolumeDelegate VolumeChangedEvent;

		[SerializeField]
		/// <summary>
		/// Sound holdings
		/// </summary>
		internal List<SoundClip> sounds = new List<SoundClip> ();

		#region Properties
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Is playing in the SoundManager
		/// </summary>
		internal bool isActive
		{
			get
			{
				return SoundManager.getInstance ().getLayers ().Contains (this);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Don't use on deserialized classes!
		/// </summary>
		/// <param name="name"></param>
		public SoundLayer (string name) :
			this (name, null)
		{
		}

		/// <summary>
		/// Constructor for the sound Layer
		/// </summary>
		/// <param name="name">Layer identifier</param>
		/// <param name="soundsList">a bunch of sounds to preadd</param>
		public SoundLayer (string name, List<SoundClip> soundsList)
		{
			_name = name;
			_volume = 1;

			//--- Upon deserialization this should set them
			if (soundsList == null)
			{
				sounds = new List<SoundClip> ();
			}
			else
			{
				sounds = new List<SoundClip> (soundsList);
			}

		}

		/// <summary>
		/// The layer's volume, will propagate change on each class's update
		/// </summary>
		public float Volume
		{
			get
			{
				return _volume;
			}

			set
			{
				_volume = value;

				if (_volume < 0)
					_volume = 0;
				if (_volume > 1)
					_volume = 1;

				//---Protecting against nobody listening
				if (VolumeChangedEvent != null)
					VolumeChangedEvent (_volume);
			}
		}

		/// <summary>
		/// Add a sound to the layer and set its parent, overwrite parent
		/// </summary>
		/// <param name="sound"></param>
		public void addSound (SoundClip sound)
		{
			sounds.Add (sound);
			sound.ParentLayer = this;
		}

		/// <summary>
		/// Returns the list of sound this layeris holding
		/// </summary>
		/// <returns></returns>
		public List<SoundClip> getSoundList ()
		{
			return new List<SoundClip> (sounds);
		}

		/// <summary>
		/// Returns the sound contained in this layer by the clip it contains's name
		/// </summary>
		/// <param name="name">the name of the clip inside the sound</param>
		/// <returns></returns>
		public SoundClip getSoundByName (string name)
		{
			foreach (SoundClip sound in sounds)
			{
				if (sound.Clip != null && sound.Name == name)
				{
					return sound;
				}
			}
			return null;
		}

		/// <summary>
		/// Is the sound passed registered in this layer
		/// </summary>
		/// <param name="sound">the sound to check for</param>
		/// <returns></returns>
		public bool hasSound (SoundClip sound)
		{
			foreach (var el in sounds)
			{
				//---If the memory adresses coinside, then yes
				if (el == sound)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Is a clip by name registered
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool hasSound (string name)
		{
			SoundClip sound = getSoundByName (name);
			if (sound == null)
				return false;
			return hasSound (sound);
		}
		#endregion
	}
}
