/*
 * Mirrors every Unity log message, with its stack trace, into an on-screen text area while
 * enabled, newest entries first.
 */
using UnityEngine;

namespace DebugStuff
{
    public class ConsoleToGUI : MonoBehaviour
    {
        private static string myLog = "";
        private string output;
        private string stack;



        void OnEnable()
        {
            Application.logMessageReceived += Log;
        }

        void OnDisable()
        {
            Application.logMessageReceived -= Log;
        }

        public void Log(string logString, string stackTrace, LogType type)
        {
            output = logString;
            stack = stackTrace;
            myLog = output + "\n" + stackTrace + "\n \n" + myLog;
            if (myLog.Length > 5000)
            {
                // Once the log passes 5000 characters it is cut to its first 4000, so the oldest
                // text at the end is dropped.
                myLog = myLog.Substring(0, 4000);
            }
        }

        void OnGUI()
        {
            if (!Application.isEditor) //Do not display in editor
            {
                myLog = GUI.TextArea(new Rect(10, 10, Screen.width - 10, Screen.height - 10), myLog);
            }
        }
    }

}
