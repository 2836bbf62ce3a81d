/*
 * A static logging facade that screens every message through a per-LogType on/off table before
 * handing it to Unity's Debug console. Each public helper turns its input into a string and calls
 * one of the two private WriteLog overloads, one taking format arguments and one taking a context
 * object. Each overload checks the shared toggle array first, then picks a Debug call by message
 * type and platform. In the Windows editor, errors, warnings and exceptions use the matching Debug
 * severity; elsewhere they go out through Debug.Log as red or yellow tagged text with a type
 * prefix.
 */
using System;

namespace UnityEngine
{
    public class GameLogger
    {


        /// <summary>
        /// Indexed by (int)LogType, whose five Unity values are Error=0, Assert=1, Warning=2, Log=3
        /// and Exception=4, so all types start enabled and every value has a slot.
        /// </summary>
        private static bool[] s_logToggleArr = new bool[] { true, true, true, true, true };


        /// <summary>
        /// 打印带颜色的Log，在PC端有效
        /// </summary>
        /// <param name="log">日志</param>
        /// <param name="clr">颜色-> xxyyzz形式</param>
        public static void LogColor(object log, string clr)
        {
            // The colour is inserted raw after '#', so "ff8800" yields
            // "<color=#ff8800>text</color>"; a null log still produces a non-empty tagged string
            // and is written.
            WriteLog(LogType.Log, string.Format("<color=#{1}>{0}</color>", log, clr));
        }
        //红色
        public static void LogRed(object log)
        {
            WriteLog(LogType.Log, string.Format("<color=#ff0000>{0}</color>", log));
        }
        //绿色

        public static void LogGreen(object log)
        {
            WriteLog(LogType.Log, string.Format("<color=#00ff00>{0}</color>", log));
        }

        //蓝色

        public static void LogBlue(object log)
        {
            WriteLog(LogType.Log, string.Format("<color=#0000ff>{0}</color>", log));
        }
        //黄色

        public static void LogYellow(object log)
        {
            WriteLog(LogType.Log, string.Format("<color=yellow>{0}</color>", log));
        }

        //紫
        public static void LogPurple(object log)
        {
            WriteLog(LogType.Log, string.Format("<color=#ff00ff>{0}</color>", log));
        }
        //浅蓝
        public static void LogNattierBlue(object log)
        {
            WriteLog(LogType.Log, string.Format("<color=#00ffff>{0}</color>", log));
        }

        public static void Log(object message)
        {
            // A null message is dropped silently, while an empty string reaches WriteLog and
            // triggers its "WriteLog Error" report.
            if (message == null) return;
            WriteLog(LogType.Log, message.ToString());
        }

        /// <summary>
        /// The context object is passed through to Debug so the console entry can point at it; this
        /// path skips the empty-string check.
        /// </summary>
        public static void Log(object message, UnityEngine.Object context)
        {
            if (message == null) return;
            WriteLog(LogType.Log, message.ToString(), context);
        }

        public static void LogWarning(object message)
        {
            if (message == null) return;
            WriteLog(LogType.Warning, message.ToString());
        }

        public static void LogWarning(object message, UnityEngine.Object context)
        {
            if (message == null) return;
            WriteLog(LogType.Warning, message.ToString(), context);
        }

        public static void LogError(object message)
        {
            if (message == null) return;
            WriteLog(LogType.Error, message.ToString());
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
            if (message == null) return;
            WriteLog(LogType.Error, message.ToString(), context);
        }

        public static void LogException(Exception ex)
        {
            WriteLog(LogType.Exception, ex.ToString());
        }

        /// <summary>
        /// 启用指定类型日志
        /// </summary>
        /// <param name="lt">类型</param>

        public static void SetEnabled(LogType lt)
        {
            // Out-of-range values are ignored instead of throwing, leaving the table unchanged.
            if ((int)lt >= s_logToggleArr.Length)
            {
                return;
            }

            s_logToggleArr[(int)lt] = true;
        }

        public static void SetDisabled(LogType lt)
        {
            if ((int)lt >= s_logToggleArr.Length)
            {
                return;
            }

            s_logToggleArr[(int)lt] = false;
        }

        /// <summary>
        /// Values outside the table count as disabled, matching how WriteLog drops them.
        /// </summary>
        public static bool IsEnabled(LogType lt)
        {
            if ((int)lt >= s_logToggleArr.Length)
            {
                return false;
            }

            return s_logToggleArr[(int)lt];
        }

        /// <summary>
        /// Returns the tested value unchanged, so a call can sit inside an if; failures are logged
        /// at Error level with an "Assert fail " prefix.
        /// </summary>
        public static bool Assert(bool value, string log = "")
        {
            if (!value)
            {
                WriteLog(LogType.Error, "Assert fail " + log);
            }
            return value;
        }

        public static bool Assert(bool value, string format, params object[] args)
        {
            if (!value)
            {
                // The message is formatted only when the assertion fails, so passing assertions
                // pay no formatting cost.
                string str = string.Format(format, args);
                WriteLog(LogType.Error, "Assert fail " + str);
            }
            return value;
        }

        public static void LogFormatError(string format, params object[] args)
        {
            WriteLog(LogType.Error, format, args);
        }

        public static void LogFormatWarning(string format, params object[] args)
        {
            WriteLog(LogType.Warning, format, args);
        }

        /// <summary>
        /// A params call with no extra arguments passes an empty array, not null, so string.Format
        /// still runs and braces in the format must be valid.
        /// </summary>
        public static void LogFormat(string format, params object[] args)
        {
            WriteLog(LogType.Log, format, args);
        }

        /// <summary>
        /// 最后调用到这里进行输出.
        /// </summary>
        private static void WriteLog(LogType type, String format, object[] args = null)
        {
            // Both checks run before any formatting, so disabled types cost no string work.
            if ((int)type >= s_logToggleArr.Length)
            {
                return;
            }

            if (!s_logToggleArr[(int)type])
            {
                return;
            }
            string str = null;
            // A null args array means the text is already final and is used as is.
            if (args != null)
            {
                str = string.Format(format, args);
            }
            else
            {
                str = format;
            }

            // Only this overload reports empty output, and it calls Debug.LogError directly, which
            // bypasses the toggle table.
            if (string.IsNullOrEmpty(str))
            {
                Debug.LogError("WriteLog Error");
                return;
            }

            switch (type)
            {
                case LogType.Error:
                    // Example: LogError("x") on a device logs "<color=#ff0000>LogError: x</color>"
                    // at plain Log severity, whereas the Windows editor logs "x" as a real error.
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                        Debug.LogError(str);
                    else
                        Debug.Log(string.Format("<color=#ff0000>LogError: {0}</color>", str));
                    break;
                case LogType.Log:
                    Debug.Log(str);
                    break;
                case LogType.Warning:
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                        Debug.LogWarning(str);
                    else
                        Debug.Log(string.Format("<color=#ffff00>LogWarning: {0}</color>", str));
                    break;
                case LogType.Exception:
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                        Debug.LogError(str);
                    else
                        Debug.Log(string.Format("<color=#ff0000>LogException: {0}</color>", str));
                    break;
                // LogType.Assert lands here when enabled and is written as a plain log.
                default:
                    Debug.Log(str);
                    break;
            }
        }

        /// <summary>
        /// Mirrors the formatting overload's toggle checks and platform switch, but forwards the
        /// context object with every Debug call.
        /// </summary>
        private static void WriteLog(LogType type, String message, UnityEngine.Object context)
        {
            if ((int)type >= s_logToggleArr.Length)
            {
                return;
            }

            if (!s_logToggleArr[(int)type])
            {
                return;
            }

            switch (type)
            {
                case LogType.Error:
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                        Debug.LogError(message, context);
                    else
                        Debug.Log(string.Format("<color=#ff0000>LogError: {0}</color>", message), context);
                    break;
                case LogType.Log:
                    Debug.Log(message, context);
                    break;
                case LogType.Warning:
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                        Debug.LogWarning(message, context);
                    else
                        Debug.Log(string.Format("<color=#ffff00>LogWarning: {0}</color>", message), context);
                    break;
                case LogType.Exception:
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                        Debug.LogError(message, context);
                    else
                        Debug.Log(string.Format("<color=#ff0000>LogException: {0}</color>", message), context);
                    break;
                default:
                    Debug.Log(message, context);
                    break;
            }
        }
    }
}
