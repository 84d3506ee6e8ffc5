/*
 * Supplies candy prefabs for the crush game from a SemiRandom randomizer over candiePrefabs and
 * counts each one handed out in given.
 */
using System;
using UnityEngine;
using SelbeRio.GameUtil.RandomizerRules;

[Serializable]
public class DefaultCandyGenerator : ICandyGenerator {

    const int toGiveBeforeSpecial = 5;
    public CandyCrushElement[] candiePrefabs;

    public int given = 0;
    SelbeRio.GameUtil.Randomizer candyRandom;

    /// <summary>
    /// Awake must run before getElement, because candyRandom is only created here.
    /// </summary>
    public void Awake()
    {
        candyRandom = SelbeRio.GameUtil.Randomizer.CreateRandomizer<SemiRandom>(candiePrefabs, false);
    }

    public override CandyCrushElement getElement()
    {
        this.given++;
        return this.candiePrefabs[this.candyRandom.getRandom(false)];
    }
}
