/*
 * Splits x into n whole numbers that differ by at most one and sum to x, with the larger ones
 * placed last.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public static class NumberPartition {

    public static List<int> SplitNumber(int x, int n) {
        List<int> splits = new List<int>();
		// When x is less than n, the list comes back empty.
		if (x < n) {
            Debug.Log("-1 ");
        } else if (x % n == 0) {
            for (int i = 0; i < n; i++) {
                int value = x / n;
                splits.Add(value);
            }
        } else {
            // For example, x = 10 and n = 3 give zp = 2 and pp = 3, so the split is 3, 3, 4.
            int zp = n - x % n;
            int pp = x / n;
            for (int i = 0; i < n; i++) {
                if (i >= zp) {
                    splits.Add(pp + 1);
                    Debug.Log((pp + 1) + " ");
                } else {
                    splits.Add(pp);
                    Debug.Log((pp) + " ");
                }
            }
        }
        return splits;
	}

}
