/*
 * Builds two randomizers in Awake, one over the good sequence's children and one over the bad
 * sequence's, and HopscotchLevel draws image indices from them.
 */
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;

public class HopscotchRandom : MonoBehaviour
{
    public ObjectSequence goodSequence;
    public ObjectSequence badSequence;

    Randomizer goodImageRandom;
    Randomizer badImageRandom;

    #region Properties
    public Randomizer GoodImageRandom
    {
        get { return goodImageRandom; }
        private set { goodImageRandom = value; }
    }

    public Randomizer BadImageRandom
    {
        get {  return badImageRandom; }
        set { badImageRandom = value; }
    }
    #endregion

    public void Awake()
    {
        // Unity calls Awake before Start for objects active at load, so both randomizers exist by
        // the time MakeHopscotch uses them.
        this.GoodImageRandom = new Randomizer(goodSequence.children, false);
        this.badImageRandom = new Randomizer(badSequence.children, false);
    }
}
