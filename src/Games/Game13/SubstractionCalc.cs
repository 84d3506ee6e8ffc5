/*
 * Shows a subtraction as one row of identical fruit for the first term, marks the fruit taken
 * away, and later fills a result row with the same fruit. Hide clears the fruit, the result row
 * and every operator.
 */
using UnityEngine;
using UnityEngine.UI;
using MathUtil;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Common;
using SelbeRio.Events;

namespace Games.Game13 {
    public class SubstractionCalc : FruitCalc {

        [Header("Substraction calc references")]
        public ObjectSequence[] fruits;
        public ObjectSequence[] resultFruits;

        int fruitIndex;

        override public void Hide() {
            foreach (ObjectSequence fruit in fruits) {
                fruit.gameObject.SetActive(false);
            }
            foreach (GameObject oper in operators) {
                oper.SetActive(false);
            }
            foreach (ObjectSequence fruit in resultFruits) {
                fruit.gameObject.SetActive(false);
            }

        }


        override public void ShowCalc() {
            this.calcGenerator.Configure();
            this.calc = this.calcGenerator.GenerateCalc(true);

            this.firstTerm.setCurrentChildIndex(this.calc.FirstTerm);
            this.secondTerm.setCurrentChildIndex(this.calc.SecondTerm);
            this.resultTerm.setCurrentChildIndex(this.calc.getResult());

            this.resultTerm.gameObject.SetActive(false); // =
            // One random fruit kind per calc, taken from the children of the first slot and
            // applied to every slot.
            this.fruitIndex = new Randomizer(fruits[0].children, false).getRandom(false);
            for (int i = 0; i < this.calc.FirstTerm; i++) {
                this.fruits[i].gameObject.SetActive(true);
                this.fruits[i].setCurrentChildIndex(this.fruitIndex);
                // Slots from getResult() up to FirstTerm - 1 get the first child of their shown
                // fruit enabled, and the rest get it disabled; for example, 5 with a result of 2
                // marks slots 2, 3 and 4. The else branch matters because fruit objects are reused
                // across calcs.
                if (i >= this.calc.getResult()) {
                    fruits[i].CurrentChild.transform.GetChild(0).gameObject.SetActive(true);
                }
                else {
                    fruits[i].CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
            this.operators[1].SetActive(true); //The substraction operator (-)

            Debug.Log(this.calc);
        }

        override public void ShowResult() {
            for (int i = 0; i < this.calc.getResult(); i++) {
                this.resultFruits[i].setCurrentChildIndex(this.fruitIndex);
                this.resultFruits[i].gameObject.SetActive(true);
            }
        }
    }
}
