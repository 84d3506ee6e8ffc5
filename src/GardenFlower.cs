/*
 * Picks and blinks a random flower from a garden split into sections. OnEnable builds one
 * Randomizer over the sections and one per section over its flowers. BlinkRandomFlower draws a
 * section, then a flower inside it, resetting a Randomizer first when it has no numbers left.
 */
using UnityEngine;
using SelbeRio.Common;
using SelbeRio.GameUtil;

public class GardenFlower : MonoBehaviour {

	public MultidimensionalFlowerArray [] gardenFlowersArray;
	private Randomizer flowerSectionRandomnes;
	private Randomizer [] flowerRandomnes;
	public int toAsk;
	public float offset_x;
	public bool isCompleted { get { return asked >= toAsk; } }
	public int asked = 0;

	private Flower selectedFlower;
	public Flower SelectedFlower {
		get { return selectedFlower; }
		private set {selectedFlower = value;}
	}
	public Vector3 FlowerPosition { get { return selectedFlower.transform.localPosition; } }

	public void OnEnable() {
		flowerSectionRandomnes = new Randomizer (gardenFlowersArray);
		flowerRandomnes = new Randomizer [gardenFlowersArray.Length];
		for (int i = 0, s = flowerRandomnes.Length; i < s; i++) {
			flowerRandomnes [i] = new Randomizer (gardenFlowersArray [i].elements);
		}
	}

	public void BlinkRandomFlower() {
		//obs.: consumir sempre no mesmo padrão!
		if (!flowerSectionRandomnes.randomRule.hasNumbersLeft())
			flowerSectionRandomnes.randomRule.Reset ();
		if (!flowerRandomnes [flowerSectionRandomnes.randomRule.getLastBlock()].randomRule.hasNumbersLeft())
			flowerRandomnes[flowerSectionRandomnes.randomRule.getLastBlock()].randomRule.Reset ();

		// C# evaluates the outer index first, so getLastBlock here is read after this call's
		// section getRandom.
		SelectedFlower = gardenFlowersArray [flowerSectionRandomnes.getRandom()].elements[flowerRandomnes[flowerSectionRandomnes.randomRule.getLastBlock()].getRandom()];
		selectedFlower.DoBlink ();
	}
}
