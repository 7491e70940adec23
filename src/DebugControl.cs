/*
 * Lets a debug panel read and change GameStateCenter properties at run time through reflection.
 * GetDebugProperties lists the public properties marked with DEBUGConfigAttribute, and SetValue
 * writes one back by name. Initial enters the UI at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class DebugControl : BaseControl, IControl
{
    public void Initial()
    {
        EnterUI();
    }

    /// <summary>
    /// Writes only to a public property whose name and exact type both match; if none matches,
    /// nothing happens. The attribute is not checked here.
    /// </summary>
    public void SetValue<T>(String name, T v){
    
    PropertyInfo[] propertyInfos = GameStateCenter.Instance.GetType().GetProperties();
	for (int i = 0, length = propertyInfos.Length;i<length;i++)
	{
        PropertyInfo propertyInfo = propertyInfos[i];

        if(propertyInfo.Name == name && propertyInfo.PropertyType == typeof(T))
        {
            propertyInfo.SetValue(GameStateCenter.Instance, v, null);
            }
        }
    }

    public class ValueInfo
    {
        public String name;
        public Type type;
        public object objectVale;
        
    }

    /// <summary>
    /// Each ValueInfo holds the value as it was at the time of the call; later changes are not
    /// reflected.
    /// </summary>
    public ValueInfo[] GetDebugProperties()
    {
        List<ValueInfo> lvi = new List<ValueInfo>();

        PropertyInfo[] propertyInfos = GameStateCenter.Instance.GetType().GetProperties();
        for (int i = 0, length = propertyInfos.Length; i < length; i++)
        {
            PropertyInfo propertyInfo = propertyInfos[i];

            DEBUGConfigAttribute debugConfig = (DEBUGConfigAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DEBUGConfigAttribute));
            if (debugConfig != null)
            {
                ValueInfo v = new ValueInfo();
                v.name = propertyInfo.Name;
                v.type = propertyInfo.PropertyType;
                v.objectVale = propertyInfo.GetValue(GameStateCenter.Instance, null);

                lvi.Add(v);
            }
        }
        return lvi.ToArray();
    }

    public void WakeUpView()
    {
        WakeUpUI(this);
    }
   
}
