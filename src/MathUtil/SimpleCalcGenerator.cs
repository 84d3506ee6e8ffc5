/*
 * Generates random arithmetic exercises for the enabled operations within configured term and
 * result ranges. For addition and subtraction it can forbid or require trecere, as reported by
 * SimpleCalc.HasTrecere. Configure must run first: it maps the operation flags to MathOperation
 * values, checks that the options are consistent and marks the generator configured. GenerateCalc
 * then draws terms and an operation until a calculation passes every check, returning null after
 * MAX_GEN_ITTERATIONS failures, and remembers what it returns so later calls avoid repeats.
 * GenerateCloseNumbers is a standalone helper that picks distinct nearby values.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRio.GameUtil;
using RandomizerRules = SelbeRio.GameUtil.RandomizerRules;

namespace MathUtil{
	public class SimpleCalcGenerator : MonoBehaviour {
		[Header("Operations")]
		public bool useAddition = true;
		public bool useSubstraction;
		public bool useMultiplication;
		public bool useDivision;

		[Header("Options")]
		public bool canHaveTrecere = true;
		public bool mustHaveTrecere;
		public bool multiplicationCanInvertTerms = true;
		public bool specialTrecereCheck;
		/// <summary>
		/// One flag per result digit, compared position by position with a calculation's per-digit
		/// trecere array.
		/// </summary>
		public bool[] specialTrecereCheckParams;

		public NumberRange firstTermRange;
		public NumberRange secondTermRange;
		public NumberRange resultRange;

		//configuration
		private List<MathOperation> operations;
		/// <summary>
		/// String forms of calculations already returned; both term orders are stored for addition
		/// and multiplication.
		/// </summary>
		private List<string> generated = new List<string>();
		private Randomizer firstTermRandom;
		private Randomizer secondTermRandom;
		private Randomizer opRandom;
		/// <summary>
		/// Set only when a Configure call passes every check.
		/// </summary>
		private bool configured;
		
		//safty net
		private const int MAX_GEN_ITTERATIONS = 1000;

		public void Configure(){
			configured = false;
			operations = new List<MathOperation>();
			// Flag i becomes MathOperation value i, so this array must follow the enum's order.
			bool[] operationFlags = {useAddition, useSubstraction, useMultiplication, useDivision};
			for(int i=0;i<operationFlags.Length;i++){
				if(operationFlags[i]) operations.Add((MathOperation)i);
			}
			
			if(operations.Count > 0){
				opRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(operations);
			}else{
				Debug.LogError("Invalid configuration, no operations where selected!");
				// Each failed check returns before this call sets configured.
				return;
			}
			
			if(mustHaveTrecere && !canHaveTrecere){
				Debug.LogError("Invalid configuration, mustHaveTrecere means canHaveTrecere must be true.");
				return;
			}
			
			if(specialTrecereCheck && !canHaveTrecere){
				Debug.LogError("Invalid configuration, canHaveTrecere must be true if specialTrecereCheckParams is true.");
				return;
			}
			
			if(specialTrecereCheckParams != null && specialTrecereCheckParams.Length > 0 && !specialTrecereCheck){
				Debug.LogError("Invalid configuration, specialTrecereCheck must be true if specialTrecereCheckParams is defined.");
				return;
			}
			
			if(specialTrecereCheck){
				if(!mustHaveTrecere){
					Debug.LogError("Invalid configuration, witch specialTrecereCheck mustHaveTrecere must be true.");
					return;
				}
				
				if(specialTrecereCheckParams == null){
					Debug.LogError("Invalid configuration, canHaveTrecere must be true if specialTrecereCheckParams is true.");
					return;
				}
				
				// The length must equal the digit count of resultRange.max: a maximum of 100 has 3
				// digits, so 3 flags are needed.
				if(specialTrecereCheckParams.Length != resultRange.max.ToString().Length){
					Debug.LogError("Invalid configuration, specialTrecereCheckParams length must match the maximum number of digits of a possible result. (" + specialTrecereCheckParams.Length + "!=" + resultRange.max.ToString().Length + ")");
					return;
				}
				
				bool hasAtLeastOneTrue = false;
				foreach(bool b in specialTrecereCheckParams){
					if(b){
						hasAtLeastOneTrue = true;
					}
				}
				
				if(!hasAtLeastOneTrue){
					Debug.LogError("Invalid configuration: At least one element in specialTrecereCheckParams must be true!");
					return;
				}
			}
			
			if(operations.Contains(MathOperation.DIVISION) || operations.Contains(MathOperation.MULTIPLICATION)){
				if(canHaveTrecere || mustHaveTrecere){
					Debug.LogWarning("Trecere check will not be performed for division and/or multiplication.");
				}
			}
			
			//reset randomizers
			firstTermRandom = null;
			secondTermRandom = null;
			
			configured = true;
		}

		public SimpleCalc GenerateCalc(bool remember = true){

			if(!configured){
				Debug.LogError("Must call Configure before generating any calculations!");
				return null;
			}
			
			if(firstTermRandom == null)
				firstTermRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(firstTermRange.min,firstTermRange.max);
			
			if(secondTermRandom == null)
				secondTermRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(secondTermRange.min,secondTermRange.max);
			
			SimpleCalc calc = null;
			
			int failedTries = 0;
			bool isValidCalc = false;
			MathOperation op = MathOperation.ADDITION;
			
			while(!isValidCalc){
				
				isValidCalc = true;
				
				// A range with min equal to max always yields that value without using the
				// randomizer.
				int firstTermValue = firstTermRange.min == firstTermRange.max ? 
					firstTermRange.min : 
						firstTermRandom.getRandom(false);
				
				int secondTermValue = secondTermRange.min == secondTermRange.max ?
					secondTermRange.min :
						secondTermRandom.getRandom(false);
				
				// opRandom was built over the operations list, and its value is used as an index
				// into that list.
				op = operations[opRandom.getRandom()];
				
				if(SimpleCalc.Create(firstTermValue,secondTermValue,op,out calc)){
					
					// A result outside resultRange fails the attempt before any trecere check.
					if(!resultRange.verify(calc.getResult())){
						isValidCalc = false;
					}else{
						
						if(op != MathOperation.MULTIPLICATION && op != MathOperation.DIVISION){ //division and multiplication are excepted here as there can't be any trecere there
							//trecere checking
							bool[] hasTrecere = null;
							// HasTrecere fills hasTrecere with one flag per digit position.
							// Configure requires mustHaveTrecere whenever specialTrecereCheck is
							// on, so the call below has always filled the array before the special
							// check reads it.
							if(!canHaveTrecere && calc.HasTrecere(out hasTrecere)){
								isValidCalc = false;
							}
							
							if(mustHaveTrecere && !calc.HasTrecere(out hasTrecere)){
								isValidCalc = false;
							}
							
							if(specialTrecereCheck){
								if(hasTrecere.Length > specialTrecereCheckParams.Length){
									Debug.LogError("Somethign went wrong, did trecere check for " + hasTrecere.Length + " but only " + specialTrecereCheckParams.Length + " are defined in specialTrecereCheckParams");
									return null;
								}else if(hasTrecere.Length < specialTrecereCheckParams.Length){ //special case 4 - 2 = 2 where we strip the initial 0 off and end up with 1 trecere while we need 2
									List<bool> paddedTrecere = new List<bool>();
									paddedTrecere.AddRange(hasTrecere);
									while(paddedTrecere.Count < specialTrecereCheckParams.Length){
										paddedTrecere.Insert(0,false);
									}
									hasTrecere = paddedTrecere.ToArray();
								}
								
								for(int i=0;i<hasTrecere.Length;i++){
									if(hasTrecere[i] != specialTrecereCheckParams[i]){
										isValidCalc = false;
									}
								}
							}
						}
					}
					
				}else{
					isValidCalc = false;
				}
				
				// A repeat of a remembered calculation counts as a failed try even when every
				// other check passed.
				if(calc != null && generated.Contains(calc.ToString()) && remember){
					isValidCalc = false;
				}
				
				if(!isValidCalc){
					failedTries ++;
					// Impossible configurations end here with null after 1000 failed tries instead
					// of looping forever.
					if(failedTries >= MAX_GEN_ITTERATIONS){
						Debug.LogError("MAX_GEN_ITTERATIONS reached, invalid config?");
						return null;
					}
				}
			}
			
			// Swapping the terms after validation keeps the same result, and both orders are
			// recorded below, so the swap cannot produce a repeat.
			if(op == MathOperation.MULTIPLICATION && multiplicationCanInvertTerms){
				if(Random.Range(0f,1f) <= 0.5f){
					SimpleCalc.Create(calc.SecondTerm,calc.FirstTerm,op,out calc);
				}
			}

			if(remember){
				generated.Add(calc.ToString());
				//if operation is addition or multiplication also add the inverted combination as an option which we already have in the generate list (as it would look stupid for example 3 + 4 and 4 + 3 in the same list)
				if(calc.operation == MathOperation.ADDITION || calc.operation == MathOperation.MULTIPLICATION){
					generated.Add(calc.ToString(true));
				}
			}
			return calc;
		}
		
		/// <summary>
		/// Overload that takes the bounds from a NumberRange.
		/// </summary>
		public static List<int> GenerateCloseNumbers(int original, NumberRange range, int count = 2){
			return GenerateCloseNumbers(original, range.min,range.max,count);
		}
		
		/// <summary>
		/// Generates close numbers
		/// </summary>
		/// <returns>The close numbers.</returns>
		/// <param name="original">Original.</param>
		/// <param name="range">Range.</param>
		/// <param name="count">Count, must be greater than 2</param>
		public static List<int> GenerateCloseNumbers(int original,int min,int max, int count = 2){
			//test some configuration criterias
			if(count < 2){
				throw new System.Exception("Invalid value for count, must be greater than 2");
			}
			
			if(min > max){
				throw new System.Exception("min cannot be smaller than max");
			}
			
			if(max - min < count){
				throw new System.Exception("count cannot be smaller than the difference between min and max");
			}

			if(original < min || original > max){
				throw new System.Exception("Original number isnt in the given range, this can/will caouse an infinte loop!");
			}
			
			List<int> result = new List<int>();
			
			Randomizer offsetRandom = new Randomizer(1,count);
			
			// Each pass adds a randomly signed offset from offsetRandom to original and keeps the
			// value only if it lies within min..max and is new, so the loop ends once count
			// distinct values exist. The checks above reject ranges too small to supply them.
			// Example: original 5 with offset 1 and a flipped sign gives 4.
			while (result.Count < count) {
				int candidate = original;
				int offset = offsetRandom.getRandom();
				if(Random.Range(0f,1f) < 0.5f)
					offset *= -1;
				candidate += offset;
				if(candidate >= min && candidate <= max && !result.Contains(candidate))
					result.Add(candidate);
			}
			
			return result;
		}
	}
}
