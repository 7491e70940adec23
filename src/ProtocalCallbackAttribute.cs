using System;


/// <summary>
///  proto message result callback attribute
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ProtocalCallbackAttribute:Attribute
{
	public UInt16 shMsgID{ get; set;}
}
