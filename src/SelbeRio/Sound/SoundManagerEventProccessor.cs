/*
 * Resets the SoundManager singleton when its GameObject is destroyed; playlists attach it to their
 * target.
 */
using UnityEngine;

namespace SelbeRio.Sound{
	public class SoundManagerEventProccessor : MonoBehaviour {

		void OnDestroy(){
			SoundManager.reset();
		}

	}
}
