/*
 * Serializable fixed-point stat made of a base and an additive modifier, with Value as their sum.
 * Level data writes the base, while abilities add to or subtract from the modifier.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

namespace Lockstep
{
    [System.Serializable]
    public class LSAgentProperty
    {
        [SerializeField][FixedNumber(false, false, 0L, FixedMath.One)] public Int64 _base;
        [SerializeField][FixedNumber(false, false, 0L, FixedMath.One)] public Int64 _modifier;

        public LSAgentProperty()
        {

        }

        public Int64 Base { get { return _base; } set { _base = value; } }
        public Int64 Modifier { get { return _modifier; } set { _modifier = value; } }
        public Int64 Value { get { return _base + _modifier; } }
    }
}
