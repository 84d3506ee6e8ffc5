using System;
using System.Collections.Generic;
using UnityEngine;

namespace MathUtil
{
	/// <summary>
	/// Class that encapsulates a simple math operation (non fractional, no floating point)
	/// </summary>
	public class SimpleCalc
	{

		public enum ParseResult
		{
			SUCCES,
			INVALID_CHAR,
			TO_MANY_OPERATIONS,
			NO_OPERATION,
			NO_EQUAL,
			EMPTY_TERM,
			INVALID_TERM,
			WRONG_RESULT,
			CALC_CREATE_FAILD
		}

		/// <summary>
		/// The operation type applied to the two terms.
		/// </summary>
		public MathOperation operation;

		/// <summary>
		/// The first term.
		/// </summary>
		private int firstTerm;
		/// <summary>
		/// The second term.
		/// </summary>
		private int secondTerm;

		/// <summary>
		/// Gets the first term.
		/// </summary>
		/// <value>The first term.</value>
		public int FirstTerm { get { return this.firstTerm; } }

		/// <summary>
		/// Gets the second term.
		/// </summary>
		/// <value>The second term.</value>
		public int SecondTerm { get { return this.secondTerm; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="MathUtil.SimpleCalc"/> class.
		/// </summary>
		/// <param name="firstTerm">First term.</param>
		/// <param name="secondTerm">Second term.</param>
		/// <param name="operation">Operation type.</param>
		private SimpleCalc(int firstTerm, int secondTerm, MathOperation operation)
		{
			this.operation = operation;
			this.firstTerm = firstTerm;
			this.secondTerm = secondTerm;
		}

		/// <summary>
		/// Factory method to try and create a simple math operation.
		/// </summary>
		/// <returns><c>true</c>, if a valid <see cref="SimpleCalc"/> object is created, <c>false</c> otherwise.</returns>
		/// <param name="firstTerm">First term.</param>
		/// <param name="secondTerm">Second term.</param>
		/// <param name="operation">Operation type.</param>
		/// <param name="calc">The generated <see cref="SimpleCalc"/> object, will be null if return value is false.</param>
		public static bool Create(int firstTerm, int secondTerm, MathOperation operation, out SimpleCalc calc)
		{
			if (operation == MathOperation.DIVISION&&(secondTerm==0||firstTerm%secondTerm!=0))
			{
				calc = null;
				return false;
			}
			calc = new SimpleCalc(firstTerm, secondTerm, operation);
			return true;
		}

		/// <summary>
		/// Tries to parse a string as a simple calc object.
		/// Examples: 
		/// "1+2=3" - 1 add 2 equals 3
		/// "1:2=0" - 1 divide by 2 is 0 (integer division)
		/// "1-1=0" - 1 subtract 1 equals 0
		/// "1x2=2" - 1 multiply by 2 equals 2
		/// </summary>
		/// <returns>The result of try to create a simple calc object, success stands for the object being successfully created, different values describe different errors found during parsing.</returns>
		/// <param name="val">String value to try and parse</param>
		/// <param name="value">The parsed value, is valid only if a success result is returned.</param>
		public static ParseResult FromString(string val, out SimpleCalc value)
		{
			List<char> numbers = new List<char> { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
			List<char> operations = new List<char> { '+', '-', '*', '/' };
			List<char> possibles = new List<char>();
			possibles.AddRange(numbers);
			possibles.AddRange(operations);
			possibles.Add('=');
			value = null;
			val = val.Replace(':', '/');
			val = val.Replace('x', '*');
			int operationIndex = -1;
			bool hasEqual = false;

			foreach (char c in val)
			{
				if (!possibles.Contains(c))
				{
					return ParseResult.INVALID_CHAR;
				}
				if (operations.Contains(c))
				{
					if (operationIndex == -1)
					{
						operationIndex = operations.IndexOf(c);
					}
					else
					{
						return ParseResult.TO_MANY_OPERATIONS;
					}
				}
				if (c == '=')
				{
					hasEqual = true;
				}
			}
			if (operationIndex == -1)
			{
				return ParseResult.NO_OPERATION;
			}
			if (!hasEqual)
			{
				return ParseResult.NO_EQUAL;
			}
			string beforeEqual = val.Split('=')[0];
			string afterEqual = val.Split('=')[1];
			string[] terms = beforeEqual.Split(operations[operationIndex]);
			if (terms.Length < 2 || terms[0].Trim() == string.Empty || terms[1].Trim() == string.Empty || afterEqual.Trim() == string.Empty)
			{
				return ParseResult.EMPTY_TERM;
			}
			int first, second, result;
			if (!int.TryParse(terms[0], out first) || !int.TryParse(terms[1], out second) || !int.TryParse(afterEqual, out result))
			{
				return ParseResult.INVALID_TERM;
			}
			if (!Create(first, second, (MathOperation)operationIndex, out value))
			{
				return ParseResult.CALC_CREATE_FAILD;
			}
			if(value.getResult()!=result)
			{
				value = null;
				return ParseResult.WRONG_RESULT;
			}
			return ParseResult.SUCCES;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="MathUtil.SimpleCalc"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="MathUtil.SimpleCalc"/>.</returns>
		public override string ToString()
		{
			string op = string.Empty;
			switch (operation)
			{
				case MathOperation.ADDITION:
					op = "+";
					break;
				case MathOperation.SUBTRACTION:
					op = "-";
					break;
				case MathOperation.MULTIPLICATION:
					op = "*";
					break;
				case MathOperation.DIVISION:
					op = "/";
					break;
			}
			return firstTerm + op + secondTerm + "=" + getResult();
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> representation of the reverse of the current calc. (The 2 terms are reveresed, but the result and the operation type remain intact)
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the reverse of the current calc.</returns>
		public string ToString(bool reverse)
		{
			if (!reverse)
				return ToString();
			string op = string.Empty;
			switch (operation)
			{
				case MathOperation.ADDITION:
					op = "+";
					break;
				case MathOperation.SUBTRACTION:
					op = "-";
					break;
				case MathOperation.MULTIPLICATION:
					op = "*";
					break;
				case MathOperation.DIVISION:
					op = "/";
					break;
			}
			return secondTerm + op + firstTerm + "=" + getResult();
		}

		/// <summary>
		/// Gets the result of the math operation.
		/// </summary>
		/// <returns>The result.</returns>
		public int getResult()
		{
			Func<int, int, int> result = null;
			switch (operation)
			{
				case MathOperation.ADDITION:
					result = delegate (int x, int y) { return x + y; };
					break;
				case MathOperation.SUBTRACTION:
					result = delegate (int x, int y) { return x - y; };
					break;
				case MathOperation.MULTIPLICATION:
					result = delegate (int x, int y) { return x * y; };
					break;
				case MathOperation.DIVISION:
					result = delegate (int x, int y) { return x / y; };
					break;
			}
			return result(firstTerm, secondTerm);
		}

		/// <summary>
		/// Checks whether a math operation has the "intelligence" to do the math on different spots than units, therefore "going next spot".
		/// Will return true if the operation is set to <see cref="MathOperation.MULTIPLICATION"/> or <see cref="MathOperation.DIVISION"/>.
		/// </summary>
		/// <returns><c>true</c>, if the operation has to do to the next spot, <c>false</c> otherwise.</returns>
		public bool HasTrecere(out bool[] foundSpots)
		{
			if (operation == MathOperation.DIVISION || operation == MathOperation.MULTIPLICATION)
			{
				Debug.LogWarning("trecere check not supported for division and multiplication.");
				foundSpots = new bool[0];
				return true;
			}

			List<int> firstTermElements = GetIntArray(firstTerm);
			List<int> secondTermElements = GetIntArray(secondTerm);

			switch (operation)
			{
				case MathOperation.ADDITION:
					return AdditionTrecereCheck(firstTermElements, secondTermElements,out foundSpots);
				case MathOperation.SUBTRACTION:
					return SubtractionTrecereCheck(firstTermElements, secondTermElements, out foundSpots);
			}
			foundSpots = new bool[0];
			return false;
		}

		protected bool AdditionTrecereCheck(List<int> firstTermElements, List<int> secondTermElements, out bool[] foundSpots)
		{
			int countOfElements = firstTermElements.Count > secondTermElements.Count ? firstTermElements.Count : secondTermElements.Count;
			PadList(firstTermElements, countOfElements);
			PadList(secondTermElements, countOfElements);
			foundSpots = new bool[countOfElements];

			bool mathTrecereFound = false;
			bool nextMathTrecere = false;
			for (int i = countOfElements - 1; i >= 0; i--)
			{
				int actualElement = firstTermElements[i] + (nextMathTrecere ? 1 : 0);
				if (nextMathTrecere)
				{
					nextMathTrecere = false;
				}
				bool hasTrecere = actualElement + secondTermElements[i] > 9;
				foundSpots[i] = hasTrecere;
				if (hasTrecere)
				{
					mathTrecereFound = true;
					nextMathTrecere = true;
				}
			}
			return mathTrecereFound;
		}

		protected bool SubtractionTrecereCheck(List<int> firstTermElements, List<int> secondTermElements,out bool[] foundSpots)
		{
			int countOfElements = firstTermElements.Count > secondTermElements.Count ? firstTermElements.Count : secondTermElements.Count;
			PadList(firstTermElements, countOfElements);
			PadList(secondTermElements, countOfElements);
			foundSpots = new bool[countOfElements];

			bool mathTrecereFound = false;
			bool nextMathTrecere = false;
			for (int i = countOfElements - 1; i >= 0; i--)
			{
				int actualElement = firstTermElements[i];
				if (nextMathTrecere)
				{
					nextMathTrecere = false;
					actualElement--;
				}
				bool hasTrecere = actualElement - secondTermElements[i] < 0;
				foundSpots[i] = hasTrecere;
				if (hasTrecere)
				{
					mathTrecereFound = true;
					nextMathTrecere = true;
				}
			}
			return mathTrecereFound;
		}

		/// <summary>
		/// Pads the values at the begining of the list with 0.
		/// </summary>
		/// <param name="listToPad">List to pad.</param>
		/// <param name="lengthToPadTo">Length to pad to, if the <param name="listToPad"></param> has already a length equal or bigger to this one, no changes will be made, if it's smaller, 0s will be added at the beginning of the list to equal the size specified by this param.</param>
		private void PadList(List<int> listToPad, int lengthToPadTo)
		{
			while (listToPad.Count < lengthToPadTo)
			{
				listToPad.Insert(0, 0);
			}
		}

		/// <summary>
		/// Returns a list where each element is a number from the initila number, from left to right.
		/// For instance if the number is 123, the resturned list would be: { 1,2,3 }
		/// </summary>
		/// <returns>The int array.</returns>
		/// <param name="num">Number.</param>
		private List<int> GetIntArray(int num)
		{
			List<int> listOfInts = new List<int>();
			while(num>0)
			{
				listOfInts.Add (num % 10);
				num /= 10;
			}
			listOfInts.Reverse ();
			return listOfInts;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			SimpleCalc calc = (SimpleCalc)obj;
			return this.ToString() == calc.ToString();
		}

		public override int GetHashCode()
		{
			int hashCode = -428123192;
			hashCode = hashCode * -1521134295 + operation.GetHashCode();
			hashCode = hashCode * -1521134295 + firstTerm.GetHashCode();
			hashCode = hashCode * -1521134295 + secondTerm.GetHashCode();
			return hashCode;
		}

		public static bool operator ==(SimpleCalc a, SimpleCalc b)
		{
			bool wasNullA = false, wasNullB = false;
			try
			{
				a.ToString();
			}
			catch
			{
				wasNullA = true;
			}
			try
			{
				b.ToString();
			}
			catch
			{
				wasNullB = true;
			}
			if (wasNullA || wasNullB)
			{
				return wasNullA && wasNullB;
			}
			return a.Equals(b);
		}

		public static bool operator !=(SimpleCalc a, SimpleCalc b)
		{
			return !(a == b);
		}

	}
}
