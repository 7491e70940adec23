/*
 * Picks a steering direction by splitting the full circle into Accuracity angular sectors.
 * AddPoint adds weighted value to the sectors covered by a circular point, and AddBlock records
 * the nearest blocking distance per sector. GetBestDirection mixes both buffers and returns the
 * start angle of the sector whose neighbourhood sums highest. Reset must come before each round,
 * because GetBestDirection overwrites buffer with the mixed result.
 */
using UnityEngine;
using Lockstep;
namespace Lockstep
{
public class DecisionBuffer
{
    public static long Accuracity = 36;
    private static long decisionRadio = 10 << 10;
    /// <summary>
    /// buffer holds summed value per sector; disbuffer holds the nearest block distance per sector.
    /// </summary>
    public long[] buffer = new long[Accuracity];
    public long[] disbuffer = new long[Accuracity];
    private long _step = 0;
    public long step
    {
        get
        {
            // Computed lazily as 2π / Accuracity, which gives 10° sectors for 36.
            if (_step == 0)
            {
                _step = FixedMath.Div(FixedMath.PI2, FixedMath.Create(Accuracity));
            }
            return _step;
        }
    }
    public long lastDirection;
    public void Reset()
    {
        for (int i = 0; i < Accuracity; i++)
        {
            buffer[i] = 0;
            // Each sector starts with block distance decisionRadio, so points are counted until a
            // nearer block is recorded.
            disbuffer[i] = decisionRadio;
        }
    }

    long valueWeight = FixedMath.One;
    long distanceWeight = FixedMath.One;
    public void AddPoint(DecisionFactorPoint pt)
    {
        // Points closer than 32 raw units are ignored. So are points whose angular half-width
        // below is under 32.
        if (pt.dis < 32)
        {
            return;
        }
        // Half the angle subtended by a circle of radius radio seen from distance dis.
        long halfDegree = FixedMath.Trig.Arcsin(FixedMath.Abs(FixedMath.Div(pt.radio, pt.dis)));
        if (halfDegree < 32)
        {
            return;
        }
        long centerAngle = FixedMath.Normalized(pt.angle, FixedMath.PI2);
        long value = pt.value;
        long start = FixedMath.Sub(centerAngle, halfDegree);
        long end = FixedMath.Add( centerAngle, halfDegree);
        // Walks every sector index from the left edge to the right edge. Normalized folds negative
        // or oversized indexes into 0..Accuracity-1, so the sweep wraps around angle 0.
        for (long i= start /step; step*i < end; i++)
        {
            var pos =(int)FixedMath.Normalized(i , Accuracity);
            long dis = FixedMath.Sub(step * i, centerAngle);
            if (dis < 0)
            {
                dis = -dis;
            }
            if ((int)pt.fadeType == 0)
            {
                DrawAt(pos, value, pt.dis);
            }
            else if (pt.fadeType == FadeType.FadeType_Line)
            {
                // Linear fall-off. Example: a sector at the centre gets the full value, and one
                // halfway to the edge gets half.
                long weight = FixedMath.One - FixedMath.Div(dis, halfDegree);
                if (weight < 0)
                {
                    weight = 0;
                }
                DrawAt(pos, FixedMath.Mul(value, weight), pt.dis);
            }
            else if (pt.fadeType == FadeType.FadeType_Cos)
            {
                long weight = FixedMath.Div(FixedMath.Mul( dis,1608), halfDegree);
                weight = FixedMath.Trig.Cos(weight);
                DrawAt(pos, FixedMath.Mul(value, weight), pt.dis);
            }
        }
    }

    /// <summary>
    /// Value counts only where the point is nearer than that sector's recorded block. Blocks must
    /// therefore be added before points for them to hide what is behind them.
    /// </summary>
    private void DrawAt(int index, long value, long dis)
    {
        if (disbuffer[index] > dis)
        {
            buffer[index] += value;
        }
    }
    public void AddBlock(DecisionFactorSegment segment)
    {
        DecisionFactorPoint l,r;
        // l ends up as the endpoint with the larger angle.
        if (segment.start.angle > segment.end.angle)
        {
            l = segment.start;
            r = segment.end;
        }
        else
        {
            l = segment.end;
            r = segment.start;
        }
        long disl=0;
        long disr=0;
        long start=0;
        long end=0;
        // A span over π means the segment crosses angle 0, so it is swept from l's angle minus 2π
        // up to r's angle.
        if (l.angle - r.angle > FixedMath.PI)
        {
            disl = l.dis;
            start = FixedMath.Sub(l.angle , FixedMath.PI2);
            disr = (r.dis);
            end = r.angle;
        }
        else
        {
            // The lerp below runs from disl at start to disr at end, and here start is r's angle.
            disr = l.dis;
            start = r.angle;
            disl = r.dis;
            end = l.angle;
        }

        long length =FixedMath.Sub(end, start);
        // A zero angular length would divide by zero in the lerp, so such a segment is dropped.
        if (length == 0)
        {
            return;
        }
        for (long i = (start) / step; step * i <= end; i++)
        {
            var pos =(int)FixedMath.Normalized(i, Accuracity);
            // The block distance is interpolated along the segment by the sector's angle. The loop
            // includes the end sector, unlike AddPoint's loop.
            long dis = FixedMath.Lerp(disl, disr, FixedMath.Div(FixedMath.Sub(step*i, start), length));
            BlockAt(pos, dis);
        }
    }


    /// <summary>
    /// Keeps only the nearest block distance per sector.
    /// </summary>
    private void BlockAt(int index, long dis)
    {
        if (disbuffer[index] > dis)
        {
            disbuffer[index] = dis;
        }
    }
    private long GetMixedBufferValue(int index)
    {
        return (buffer[index]);
    }
    private void MixBuffer()
    {
        for (int i = 0; i < Accuracity; i++)
        {
            // Replaces each value with value times valueWeight plus block distance times
            // distanceWeight, so open sectors score higher.
            buffer[i] = FixedMath.Mul(buffer[i], valueWeight)  + FixedMath.Mul(disbuffer[i], distanceWeight);
        }
    }
    public long GetBestDirection()
    {
        MixBuffer();
        long arc = 10;
        // The number of sectors on each side of the window: arc degrees measured against the
        // sector step, which is 10° against 10° with the defaults.
        long len = arc* FixedMath.PI / 180/step;
        long max = 0;
        long value = 0;
        // Sums the window of sectors -len..len around sector 0.
        for (long i = -len; i <= len; i++)
        {
            var pos =(int) FixedMath.Normalized(i, Accuracity); 
            value += GetMixedBufferValue(pos);
        }
        max = value;
        long maxIndex = 0;
        for (long _i = 1; _i < Accuracity; _i++)
        {
           
            // Slides the window one sector: the sector leaving on the left is subtracted and the
            // one entering on the right is added. The strict > keeps the earliest sector on ties.
            var right = (int)FixedMath.Normalized(_i + len, Accuracity);
            var left = (int)FixedMath.Normalized(_i - len - 1, Accuracity);
            value = value- GetMixedBufferValue(left) + GetMixedBufferValue(right) ;
            if (value > max)
            {
                max = value;
                maxIndex = _i;
            }
        }

        lastDirection = maxIndex * step;
        return maxIndex*step;


    }
}
}
