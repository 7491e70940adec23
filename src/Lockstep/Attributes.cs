/*
 * Declares marker attributes that tag serialized fields for the data editor's property drawers.
 * They cover fixed-point numbers with optional range and time scaling, angles, frame counts,
 * probabilities, visualised vectors, links to data code, and enum masks. Each attribute holds only
 * the arguments given to its constructor; any drawing or checking happens wherever the attributes
 * are read.
 */
using System;
using UnityEngine;


namespace Lockstep
{
    /// <summary>  定点数的最大 最小值属性 </summary>
    public class FixedNumberAttribute: PropertyAttribute
    {
        public bool Timescaled;
        public bool Ranged;
        public long Min;
        public long Max;
        /// <summary>
        /// Min and Max are stored whatever Ranged is set to; with no arguments the attribute is
        /// unscaled and unranged, with bounds 0 and 1024.
        /// </summary>
        public FixedNumberAttribute(bool timescaled = false, bool ranged = false, long min = 0, long max = FixedMath.One)
        {
            Timescaled = timescaled;
            Ranged = ranged;
            Max = max;
            Min = min;
        }
    }

    /// <summary>  定点数角度属性 </summary>
    public class FixedNumberAngleAttribute : PropertyAttribute
    {
        public bool Timescaled;
        public double Max;
        /// <summary>
        /// Max is -1 when no maximum is given.
        /// </summary>
        public FixedNumberAngleAttribute(bool timescaled = false, double max = -1)
        {
            Timescaled = timescaled;
            Max = max;
        }
    }
    /// <summary> 定点数帧数属性 </summary>
    public class FrameCountAttribute : PropertyAttribute
    {
        public bool IsRate;
        public FrameCountAttribute(bool isRate = false)
        {
            IsRate = isRate;
        }
    }
    /// <summary>  定点数概率属性 </summary>
    public class FixedProbabilityAttribute : PropertyAttribute
    {
        public int Min;
        public int Max;
        /// <summary>
        /// Bounds are whole numbers and default to 0 and 100.
        /// </summary>
        public FixedProbabilityAttribute(int min = 0, int max = 100)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>  可视化属性1 </summary>
    public class VisualizeAttribute : PropertyAttribute { }
    /// <summary>  可视化属性2</summary>
    public class VectorRotationAttribute : PropertyAttribute
    {
        /// <summary>
        /// The setter is private, so the flag is fixed once the constructor has run.
        /// </summary>
        public bool Timescaled { get; private set; }
        public VectorRotationAttribute(bool timescaled)
        {
            Timescaled = timescaled;
        }
    }
    /// <summary>  可视化属性3</summary>
    public class LocalVisualizeAttribute : PropertyAttribute { }
    /// <summary>
    /// Derives from Attribute rather than PropertyAttribute, so it carries no drawer link and has
    /// no target restriction declared here.
    /// </summary>
    public class CustomActiveAbilityAttribute : Attribute { }

    public class DataCodeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Holds the name passed to the constructor; the private setter keeps it from changing
        /// afterwards.
        /// </summary>
        public string TargetDataName { get; private set; }
        public DataCodeAttribute(string targetDataName)
        {
            TargetDataName = targetDataName;
        }
    }

    public class EnumMaskAttribute : PropertyAttribute { }
}
