/*
 * Starts with one life per heart and hides one heart sprite each time a life is lost.
 */
using UnityEngine;

namespace SelbeRio.GameUtil
{
	public class LifeHUD : MonoBehaviour 
	{
		public SpriteRenderer[] hearts;
		public int _currentLifes = 5;

		void Awake()
		{
			this._currentLifes = hearts.Length;
		}

		public int decreaseLifes()
		{
			this._currentLifes--;
			if(this._currentLifes < 0) {
				this._currentLifes = 0;
				Debug.LogError ("Lives tryed to diip below 0. Bug?");
			}
			// Hearts are hidden from the last index backward; with 5 hearts, the first loss leaves
			// 4 lives and hides hearts[4].
			this.hearts[this._currentLifes].enabled = false;
			return this._currentLifes;
		}



	}
}
