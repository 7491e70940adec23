/*
 * The inputs of DecisionBuffer: a point of interest seen from the agent (its angle and distance,
 * the radius it covers, the value it adds and how that value fades from its centre), and a
 * blocking segment between two such points.
 */
namespace Lockstep
{
    public enum FadeType
    {
        FadeType_Line = 1,
        FadeType_Cos,
    }

    public struct DecisionFactorPoint
    {
        public long angle;
        public long dis;
        public long radio;
        public long value;
        public FadeType fadeType;
    }

    public struct DecisionFactorSegment
    {
        public DecisionFactorPoint start;
        public DecisionFactorPoint end;
    }
}
