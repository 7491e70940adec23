/*
 * Method tags whose Name matches a delegate field that the sink listens to; DEBUGConfig tags
 * properties.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public class MVCSinkAttribute:Attribute
{
	public string Name{ get; set;}
}

[AttributeUsage(AttributeTargets.Method)]
public class MVCModelSinkAttribute : Attribute
{
	public string Name{ get; set;}
}

[AttributeUsage(AttributeTargets.Property)]
public class DEBUGConfigAttribute : Attribute
{
}
