/// <summary>
/// One received frame: its number, a reusable byte buffer and how many of its bytes are valid.
/// </summary>
public class FrameData
{
    public int FrameCount;
    public byte[] Data;
    public int nDataLen;
}
