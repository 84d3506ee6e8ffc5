/*
 * Shows a non-negative integer with one ObjectSequence per digit, most significant first, and
 * hides leading zeros. Update redraws when currentNumber is edited, in play or edit mode, or when
 * reDraw is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace SelbeRio.Visual{
	[ExecuteInEditMode]
	public class ObjectSequenceNumberDisplay : MonoBehaviour {

        public ObjectSequence[] numbers;
        public int spritesStartFrom = 0;
        public bool AutoHideZero = true;
        public int currentNumber = 0;
        int oldCurrentNumber = 0;

		public bool reDraw = true;

		public ObjectSequenceNumberDisplay(){
			
		}
		
		public virtual void setNumber(int number) {
            
            // Skips only when number equals both the shown and the recorded value and no redraw is
            // asked; editing currentNumber directly makes them differ.
            if (number == currentNumber && oldCurrentNumber == number && !reDraw)
            {
                return;
            }


            if (number < 0){
				Debug.LogWarning("Cannot display " + number + ". Value must be positive.");
				return;
			}
			string numberText = number.ToString();

			// Too many digits leaves the display unchanged; otherwise 42 on three digits is padded
			// to 042.
			if(numberText.Length > numbers.Length){
				Debug.LogWarning("Cannot display " + numberText + ". Maximum amount of digits is: " + numbers.Length);
                return;
			} else {
				while(numberText.Length < numbers.Length) {
					numberText = "0" + numberText;
				}
			}

            // clean the board.
            foreach (var n in numbers){
                n.gameObject.SetActive(true);
            }

            bool displayingNumberBiggerThanZero = false;
			for(int i = 0; i < numbers.Length; i++) {
				int digit = int.Parse(numberText[i] + "");

                // With AutoHideZero, 042 hides the first digit and shows 4 and 2; the child index
                // is the digit minus spritesStartFrom.
                if (digit == 0 && !displayingNumberBiggerThanZero && AutoHideZero) {
                    numbers[i].gameObject.SetActive(false);
				}
				else {
					displayingNumberBiggerThanZero = true;
				}
				numbers[i].setCurrentChildIndex(digit - spritesStartFrom);
			}

			// An all-zero value keeps the last digit visible so 0 still shows.
			if(!displayingNumberBiggerThanZero) {
				numbers[numbers.Length-1].setCurrentChildIndex(0);
				numbers[numbers.Length-1].gameObject.SetActive(true);
			}
            oldCurrentNumber = number;
            currentNumber = number;
		}
        
       protected virtual void Update(){

			if(numbers == null) { return; }
			if(numbers.Length == 0) { return; }
            if (oldCurrentNumber != currentNumber || reDraw)
            {
                setNumber(currentNumber);
				reDraw = false;
            }
		}
	}
}
