/*
 * Lets a MathKeyboard type a number into a row of ObjectSequence digits, where each digit's child
 * index is the digit shown and NoValueIndex marks an empty slot. Keys fill slots left to right,
 * delete clears backwards, and Value reads the number back. Optional caret blinkers mark the next
 * slot to fill.
 */
using UnityEngine;
using Games;
using SelbeRio;
using SelbeRio.GameUtil;
using SelbeRio.Visual;

namespace MathUtil
{
	public class MathNumberTyper : MonoBehaviour
	{

		public MathKeyboard keyboard;

		public bool useBlinkers = false;

		public Blinker[] carretBlinkers;

		public ObjectSequence[] digits;
		[SerializeField, ReadOnly]
		protected int value;
		private int currentTypingIndex = 0;

		public int NoValueIndex = 10;

		public bool canType = true;

		public int Value
		{
			get
			{
				int result = 0;
				int powerIndex = 0;
				bool calculating = false;
				// Scans from the last slot, skipping trailing empty slots and counting later empty
				// ones as 0: with NoValueIndex 10, slots [1,2,10] give 2 + 1*10 = 12, slots
				// [1,10,3] give 3 + 0 + 100 = 103, and all empty gives 0.
				for (int i = digits.Length-1; i>=0; i--)
				{
					if (!calculating)
					{
						if (digits[i].CurrentChildIndex == NoValueIndex)
							continue;
						else
							calculating = true;
					}
					int digit=digits[i].CurrentChildIndex==NoValueIndex?0:(int)digits[i].CurrentChildIndex;
					if (powerIndex > 0)
					{
						result += digit * Mathf.RoundToInt(Mathf.Pow(10, powerIndex));
					}
					else
					{
						result += digit;
					}
					powerIndex++;
				}
				return result;
			}
		}

		public void Clear()
		{
			foreach (ObjectSequence seq in digits)
			{
				seq.setCurrentChildIndex(NoValueIndex);
			}
			currentTypingIndex = 0;
		}

		// Use this for initialization
		private void Start()
		{
			if (keyboard != null)
			{
				if (keyboard.DivideKey != null || keyboard.AddKey != null || keyboard.SubKey != null || keyboard.MultiplyKey != null)
				{
					Debug.LogWarning("MathNumberTyper only supports numbers and delete, but the assigned keyboard has other keys, those will be ignored!");
				}
				if (useBlinkers && carretBlinkers.Length != digits.Length)
				{
					Debug.LogError("The number of digits and blinkers must mach!");
				}
				keyboard.MathKeyPressed += Keyboard_MathKeyPressed;
			}
			showCarret();
		}

		private void OnDestroy()
		{
			// Unsubscribes so the keyboard stops calling into this destroyed typer.
			if (keyboard != null)
				keyboard.MathKeyPressed -= Keyboard_MathKeyPressed;
		}

		private void Keyboard_MathKeyPressed(MathKeyType keyType, int keyValue, GameObject key)
		{
			if (!canType)
				return;
			if (keyType == MathKeyType.NUMBER)
			{
				// Once every slot is filled, further digits are ignored.
				if (currentTypingIndex < digits.Length)
				{
					digits[currentTypingIndex].setCurrentChildIndex(keyValue);
					value = Value;
					currentTypingIndex++;
					showCarret();
				}
			}
			else if (keyType == MathKeyType.DELETE)
			{
				// Steps back before clearing, so after typing 4 and 7 a delete clears the 7; at
				// index 0, slot 0 is cleared.
				if (currentTypingIndex > 0)
				{
					currentTypingIndex--;
				}
				digits[currentTypingIndex].setCurrentChildIndex(NoValueIndex);
				value = Value;
				showCarret();
			}
		}

		private void showCarret()
		{
			if (!useBlinkers)
				return;
			foreach (Blinker blinker in carretBlinkers)
			{
				blinker.blink = false;
			}
			// When every slot is filled, no blinker is left on.
			if (currentTypingIndex < digits.Length)
			{
				carretBlinkers[currentTypingIndex].blink = true;
			}
		}
	}
}
