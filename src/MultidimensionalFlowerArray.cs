/*
 * Concrete serializable MultiDimensionalArray of Flower; GardenFlower uses one for each section of
 * flowers.
 */
using UnityEngine;
using System;
using SelbeRio.Common;

[Serializable]
public class MultidimensionalFlowerArray : MultiDimensionalArray <Flower> {

	public MultidimensionalFlowerArray(int size) : base(size) {}

}
