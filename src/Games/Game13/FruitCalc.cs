using UnityEngine;
using UnityEngine.UI;
using MathUtil;
using SelbeRio.Visual;

namespace Games.Game13 {
    /* A base calc class */
    public abstract class FruitCalc : MonoBehaviour {
        //First part of the calc (left)
        public ObjectSequence firstTerm;
        //Second part of the calc (right)
        public ObjectSequence secondTerm;
        //The result part of the calc
        public ObjectSequence resultTerm;

        public GameObject[] operators; //Addition operator / subscription operator / multiplication operator

        public SimpleCalcGenerator calcGenerator; //A simple calc obj
        public SimpleCalc calc;

        //Instantiate a calc
        public abstract void ShowCalc();

        //The resut
        public abstract void ShowResult();

        //Hide all
        public abstract void Hide();
    }
}
