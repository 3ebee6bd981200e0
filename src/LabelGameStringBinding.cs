/*
 * Binds label text to GlobalString. stringNames uses reflection to list the names of static
 * readable string properties, and getString resolves a name through GlobalString.getString.
 */
using System.Reflection;
using System;
using System.Collections.Generic;

/**
 *  @brief      라벨 스트링 바인딩 정보
 */
public class LabelGameStringBinding : StringBinding
{
    public override string[] stringNames
    {
        get{ 
            List<string> constStringNameList = new List<string>();
            Type stringTableType = typeof(GlobalString);
            // GetProperties with no flags returns only public properties, and the name list is
            // rebuilt on every read.
            PropertyInfo[] tablePropertys = stringTableType.GetProperties();
            foreach(PropertyInfo p in tablePropertys)
            {
                if( p.CanRead == true && p.GetGetMethod().IsStatic == true && p.PropertyType.Equals(typeof(string)) == true)
                {
                    constStringNameList.Add(p.Name);
                }
            }
            return constStringNameList.ToArray();
        }
    }

    public override string getString(string name)
    {
        return GlobalString.getString(name);
    }
}
