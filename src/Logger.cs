using UnityEngine;

/// <summary>
/// Sets which kinds of log GameLogger writes at start-up: all of them in a debug build, errors and
/// exceptions only in a release build.
/// </summary>
public class Logger
{
    private static Logger s_instance;

    public static Logger instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new Logger();
            }
            return s_instance;
        }
    }

    public void InitLogger()
    {
        LogType[] verbose = { LogType.Log, LogType.Warning, LogType.Assert };
        foreach (LogType lt in verbose)
        {
            if (Debug.isDebugBuild)
            {
                GameLogger.SetEnabled(lt);
            }
            else
            {
                GameLogger.SetDisabled(lt);
            }
        }
        GameLogger.SetEnabled(LogType.Error);
        GameLogger.SetEnabled(LogType.Exception);
    }
}
