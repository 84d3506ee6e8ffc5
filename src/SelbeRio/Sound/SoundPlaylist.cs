/*
 * Plays an array of SoundClips in order through SoundManager, and advances when each sound raises
 * SoundComplete. _isPlaying gates that step: stopping or pausing clears it, so a completion
 * arriving afterwards does not start the next clip. The constructor attaches a
 * SoundManagerEventProccessor to the target, and that object plays every clip.
 */
using System;
using UnityEngine;

namespace SelbeRio.Sound
{
	public class SoundPlaylist {

		public delegate void PlaylistDelegate(SoundPlaylist playlist);

		public event PlaylistDelegate PlaylistComplete;
		public event PlaylistDelegate PlaylistJump;

		private bool _isPlaying = false;
		public bool isPlaying {
			get {
				return _isPlaying;
			}
		}

		private SoundManagerEventProccessor proccessor;

		private AudibleSound _currentSound;
		private int _currentSoundIndex;

		public int currentSoundIndex {
			get {
				return _currentSoundIndex;
			}
		}

		/// <summary>
		/// Sum of every clip's Length, whatever the current position.
		/// </summary>
		public float totalLength {
			get {
				float length = 0;
				foreach(var sound in sounds) {
					length += sound.Length;
				}
				return length;
			}
		}

		private SoundClip[] sounds;

		public SoundPlaylist(SoundClip[] sounds, GameObject target) {
			this.proccessor = target.GetOrAddComponent<SoundManagerEventProccessor>();
			this.sounds = sounds;
		}

		public void Play() {
			_isPlaying = true;
			_currentSoundIndex = 0;

			PlayNext();
		}

		/// <summary>
		/// Plays sounds[_currentSoundIndex] and subscribes currentSoundDone, so the index must
		/// already point at the wanted clip.
		/// </summary>
		public void PlayNext( ) {

			_isPlaying = true;
			_currentSound = SoundManager.getInstance().Play(sounds[_currentSoundIndex], proccessor.gameObject);
			_currentSound.SoundComplete += currentSoundDone;
		}

		/// <summary>
		/// Only an index at or past the end throws. StopCurrent clears _isPlaying first, so the
		/// stopped sound's completion cannot advance the playlist.
		/// </summary>
		public void stopAndGoto(int soundIndexInPlaylist) {

			if(soundIndexInPlaylist >= sounds.Length) {
				throw new System.Exception("Index " + soundIndexInPlaylist + " is out of range. Max index is: " + (sounds.Length - 1));
			}

			StopCurrent();
			_currentSoundIndex = soundIndexInPlaylist;
			PlayNext();

			if(PlaylistJump != null) {
				PlaylistJump(this);
			}
		}

		public void StopCurrent() {
			_isPlaying = false;
			if(_currentSound != null) {
				_currentSound.Stop();
			}
		}

		public void Stop() {
			_isPlaying = false;
			if(_currentSound != null) {
				_currentSound.SoundComplete -= currentSoundDone;
				_currentSound.Stop();
			}
		}

		public void PausePlaylist(bool pauseCurrent = true) {

			if(pauseCurrent && _currentSound != null) {
				_currentSound.Pause(false);
			}
			_isPlaying = false;
		}

		public void UnPausePlayList(bool unPauseCurrentSound = true) {

			_isPlaying = true;
			if(unPauseCurrentSound) {
				_currentSound.Play();
			}
		}



		/// <summary>
		/// With three clips, finishing index 1 moves to 2 and raises PlaylistJump. Finishing index
		/// 2 fails 2+1 &lt; 3, so playback ends and PlaylistComplete fires.
		/// </summary>
		private void currentSoundDone(AudibleSound sound) {
			if(_isPlaying) {
				if(_currentSoundIndex+1 < sounds.Length) {
					
					_currentSoundIndex++;
					this.PlayNext();

					if(PlaylistJump != null) {
						PlaylistJump(this);
					}
				} else {

					_isPlaying = false;
					if(PlaylistComplete != null) {
						PlaylistComplete(this);
					}
				}
			}
		}
	}
}
