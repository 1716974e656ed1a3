/*
 * Reads values from a SerializationInfo under keys made by prepending the inherited m_completePath
 * to each name. The generic overloads cast the result to T, and any failed lookup yields the
 * supplied default or null.
 */
using System;
using System.Runtime.Serialization;

public class LoadProfileUtil : BaseSerialiseProfileUtil
{
    private SerializationInfo m_info;

    public LoadProfileUtil(SerializationInfo info)
    {
        m_info = info;
    }

    public T GetValue<T>(string valueName, T defaultValue)
    {
        return (T)GetValue(valueName, typeof(T), defaultValue);
    }

    public T GetValue<T>(string valueName)
    {
        return (T)GetValue(valueName, typeof(T));
    }

    protected object GetValue(string valueName, Type type, object defaultValue)
    {
        try
        {
            // Any exception, such as a missing key or a failed conversion, is caught here, so the
            // default is returned.
            return m_info.GetValue(m_completePath + valueName, type);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    protected object GetValue(string valueName, Type type)
    {
        try
        {
            return m_info.GetValue(m_completePath + valueName, type);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
