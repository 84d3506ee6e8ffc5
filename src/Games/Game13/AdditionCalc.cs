/*
 * Shows an addition as rows of identical fruit. ShowCalc draws a new calc from the shared
 * generator, sets the number sequences for both terms and the hidden result, then activates one
 * fruit slot per unit of each term. ShowResult later fills the result row with the same fruit, and
 * Hide deactivates every fruit slot and the plus sign before another calc is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using MathUtil;
using SelbeRio.Visual;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.Events;

namespace Games.Game13 {
    public class AdditionCalc : FruitCalc {

        [Header("Addition calc references")]
        public ObjectSequence[] leftTermFruits;
        public ObjectSequence[] rightTermFruits;
        public ObjectSequence[] resultFruits;
        public GameObject plus;

        int fruitIndex;

        override public void Hide() {
            foreach (ObjectSequence fruit in leftTermFruits) {
                fruit.gameObject.SetActive(false);
            }
            foreach (ObjectSequence fruit in rightTermFruits) {
                fruit.gameObject.SetActive(false);
            }
            foreach (ObjectSequence fruit in resultFruits) {
                fruit.gameObject.SetActive(false);
            }
            plus.SetActive(false);
        }


        override public void ShowCalc() {
            this.calcGenerator.Configure();
            this.calc = this.calcGenerator.GenerateCalc(true);

            this.firstTerm.setCurrentChildIndex(this.calc.FirstTerm);
            this.secondTerm.setCurrentChildIndex(this.calc.SecondTerm);
            this.resultTerm.setCurrentChildIndex(this.calc.getResult());

            this.resultTerm.gameObject.SetActive(false); //The result sign "="
            // Picks one fruit kind per calc from the children of the first left slot and applies
            // that index to every slot, so all slots need the same child order; index 2 makes
            // every left, right and result fruit show its third child.
            this.fruitIndex = new Randomizer(leftTermFruits[0].children, false).getRandom(false);
            // Each fruit array needs at least as many slots as its term; for 3 + 2, left slots 0
            // to 2 and right slots 0 to 1 are shown.
            for (int i = 0; i < this.calc.FirstTerm; i++) {
                this.leftTermFruits[i].gameObject.SetActive(true);
                this.leftTermFruits[i].setCurrentChildIndex(this.fruitIndex);
            }
            for (int i = 0; i < this.calc.SecondTerm; i++) {
                this.rightTermFruits[i].gameObject.SetActive(true);
                this.rightTermFruits[i].setCurrentChildIndex(this.fruitIndex);
            }
            this.operators[0].SetActive(true); //The addition operator (+)
            plus.SetActive(true);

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
