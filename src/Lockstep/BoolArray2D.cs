/*
 * Bool form of the generic 2D array, passing both sizes and the start value to its base.
 */
using System;
using UnityEngine;
namespace Lockstep{
    /// Specifically for type bool. Serializable so you can see it in the inspector
    [Serializable]
    public class BoolArray2D : Array2D<bool> {
        public BoolArray2D(int i, int j, bool startVal):base(i, j, startVal) {
        }
    }
}
