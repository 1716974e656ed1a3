/*
 * Decides by named filter which messages reach the Unity console. Each Log, LogError, LogException
 * and LogWarning overload first seeds the filter table if needed, then looks up its filter and
 * passes the message to UnityEngine.Debug only when that filter is enabled. EnableFilter adds or
 * switches entries in the same static dictionary. Every logging method is marked
 * Conditional("FALSE"), so the compiler leaves out calls to it unless the FALSE symbol is defined
 * where the call is compiled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class rcLogger
{
    /// <summary>
    /// This is the name the initial table enables; the optional filter parameters use the same
    /// literal "GENERAL" as their default.
    /// </summary>
    public static string GeneralFilter = "GENERAL";

    private static bool initialised = false;

    /// <summary>
    /// Maps each filter name to its enabled flag; a name missing from the table counts as disabled
    /// when logging.
    /// </summary>
    private static Dictionary<string, bool> filters = new Dictionary<string, bool>();

    public static void EnableFilter(string filter, bool enable)
    {
        // Initialising first means GENERAL is already in the table, so EnableFilter("GENERAL",
        // false) overwrites its default true. Without this, InitLogger's Add would later throw on
        // the duplicate key.
        if (!initialised)
        {
            InitLogger();
        }
        // Adds a new name or overwrites an existing one, so if the same name is set twice only the
        // last flag is kept.
        if (!filters.ContainsKey(filter))
        {
            filters.Add(filter, enable);
        }
        else
        {
            filters[filter] = enable;
        }
    }

    /// <summary>
    /// Runs once, guarded by initialised; only GENERAL starts enabled.
    /// </summary>
    private static void InitLogger()
    {
        // define required filters

        filters.Add(GeneralFilter, true);

        // end init

        initialised = true;
    }

    /// <summary>
    /// When no FALSE symbol is defined, calls to this method and to every overload below are left
    /// out, and their arguments are not evaluated either.
    /// </summary>
    [Conditional("FALSE")]
    public static void Log(object message, string filter = "GENERAL")
    {
        if (!initialised)
        {
            InitLogger();
        }

        // The indexer throws for a filter that was never registered, and the empty catch turns
        // that into silent suppression. For example, Log("x", "AI") prints nothing until
        // EnableFilter("AI", true) has been called.
        try
        {
            if (filters[filter])
            {
                Debug.Log(filter + ": " + message);
            }
        }
        catch (KeyNotFoundException)
        {
        }
    }

    /// <summary>
    /// Same path as above, but passes context so Unity can link the console entry to that object.
    /// </summary>
    [Conditional("FALSE")]
    public static void Log(object message, Object context, string filter = "GENERAL")
    {
        if (!initialised)
        {
            InitLogger();
        }

        try
        {
            if (filters[filter])
            {
                Debug.Log(filter + ": " + message, context);
            }
        }
        catch (KeyNotFoundException)
        {
        }
    }

    [Conditional("FALSE")]
    public static void LogError(object message, string filter = "GENERAL")
    {
        if (!initialised)
        {
            InitLogger();
        }

        try
        {
            if (filters[filter])
            {
                Debug.LogError(filter + ": " + message);
            }
        }
        catch (KeyNotFoundException)
        {
        }
    }

    [Conditional("FALSE")]
    public static void LogError(object message, Object context, string filter = "GENERAL")
    {
        if (!initialised)
        {
            InitLogger();
        }

        try
        {
            if (filters[filter])
            {
                Debug.LogError(filter + ": " + message, context);
            }
        }
        catch (KeyNotFoundException)
        {
        }
    }

    /// <summary>
    /// Here the filter name only decides whether anything is logged; Debug.LogException receives
    /// the exception without the filter prefix that the message overloads add.
    /// </summary>
    [Conditional("FALSE")]
    public static void LogException(System.Exception exception, string filter = "GENERAL")
    {
        if (!initialised)
        {
            InitLogger();
        }

        try
        {
            if (filters[filter])
            {
                Debug.LogException(exception);
            }
        }
        catch (KeyNotFoundException)
        {
        }
    }

    [Conditional("FALSE")]
    public static void LogException(System.Exception exception, Object context, string filter = "GENERAL")
    {
        if (!initialised)
        {
            InitLogger();
        }

        try
        {
            if (filters[filter])
            {
                Debug.LogException(exception, context);
            }
        }
        catch (KeyNotFoundException)
        {
        }
    }

    [Conditional("FALSE")]
    public static void LogWarning(object message, string filter = "GENERAL")
    {
        if (!initialised)
        {
            InitLogger();
        }

        try
        {
            if (filters[filter])
            {
                Debug.LogWarning(filter + ": " + message);
            }
        }
        catch (KeyNotFoundException)
        {
        }
    }

    [Conditional("FALSE")]
    public static void LogWarning(object message, Object context, string filter = "GENERAL")
    {
        if (!initialised)
        {
            InitLogger();
        }

        try
        {
            if (filters[filter])
            {
                Debug.LogWarning(filter + ": " + message, context);
            }
        }
        catch (KeyNotFoundException)
        {
        }
    }
}
