using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace SelbeRio.Sound
{
	[System.Serializable]
	public class SoundClip
	{
		[System.NonSerialized]
		private SoundLayer _parentLayer;
		[SerializeField]
		AudioClip _clip;
		[SerializeField]
		float _relativeVolume = 1;

		#region Properties

		/// <summary>
		/// The referes sound and takes parameters from
		/// This MUST be set on deserialization manualy
		/// </summary>
		public SoundLayer ParentLayer
		{
			get
			{
				return _parentLayer;
			}

			set
			{
				//---update if a change occors
				if (value != _parentLayer)
				{
					enforceLayer (value, _parentLayer);
					_parentLayer = value;
				}
			}
		}

		/// <summary>
		/// Sillently redefines RelativeVolumeProperty
		/// </summary>
		public float RelativeVolume
		{
			get
			{
				return _relativeVolume;
			}

			set
			{
				_relativeVolume = value;

				if (_relativeVolume < 0)
					_relativeVolume = 0;
				if (_relativeVolume > 1)
					_relativeVolume = 1;
			}
		}

		public AudioClip Clip
		{
			get
			{
				return _clip;
			}
		}

		public string Name
		{
			get
			{
				return _clip.name;
			}
		}

		/// <summary>
		/// The clip's length
		/// </summary>
		public float Length
		{
			get
			{
				return _clip.length;
			}
		}

		#endregion

		#region Methods
		private void enforceLayer (SoundLayer newLayer, SoundLayer oldLayer = null)
		{
			if (oldLayer != null)
			{
				oldLayer.sounds.Remove (this);
			}

			if (newLayer != null && !newLayer.hasSound (this))
			{
				newLayer.sounds.Add (this);
			}
		}

		/// <summary>
		/// The sound clip to play
		/// </summary>
		public SoundClip (AudioClip clip)
		{
			_clip = clip;
		}

		/// <summary>
		/// Plays the sound referenced by this class
		/// </summary>
		public AudibleSound Play ()
		{
			if (_parentLayer != null)
			{
				enforceLayer (_parentLayer);
				return SoundManager.getInstance ().Play (this);
			}

			return null;
		}

		#endregion
	}
}
