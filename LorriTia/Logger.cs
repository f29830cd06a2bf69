/*
 * Writes mod messages to the console, each prefixed with the mod name and wrapped in ANSI
 * 256-color background escape codes, with the color marking the kind of message. Every method
 * first checks ModInfo.ConsoleEnabled and writes nothing when it is off. The PrintError overloads
 * add a stack trace on the lines after the message.
 */
using System;
using System.Linq;

namespace LorriTia
{
    public class Logger
    {
        /// <summary>
        /// Read on every call, so each line shows ModInfo.Name as it is at that moment.
        /// </summary>
        private static string Prefix => ModInfo.Name;

        public static void Print(string message)
        {
            if (!ModInfo.ConsoleEnabled)
                return;
            // 48;5;N selects background palette color N; the trailing 48;5;0 switches the
            // background to palette color 0 before the line ends.
            Console.WriteLine($"\x1b[48;5;23m  [{Prefix}]: {message} \x1b[48;5;0m");
        }

        public static void Print(UnityEngine.Component component)
        {
            if (!ModInfo.ConsoleEnabled)
                return;
            // Writes the component's object name and then its runtime type. A null component
            // throws here only when console output is on, because the check above returns first.
            Console.WriteLine($"\x1b[48;5;23m  [{Prefix}]: {component.name}: {component.GetType()}  \x1b[48;5;0m");
        }
        
        public static void Header(string message)
        {
            if (!ModInfo.ConsoleEnabled)
                return;
            Console.WriteLine($"\x1b[48;5;24m  [{Prefix}]: {message} \x1b[48;5;0m");
        }
        
        public static void Start(string message)
        {
            if (!ModInfo.ConsoleEnabled)
                return;
            Console.WriteLine($"\x1b[48;5;21m  [{Prefix}]: {message} \x1b[48;5;0m");
        }

        public static void Print(Exception message)
        {
            if (!ModInfo.ConsoleEnabled)
                return;
            Console.WriteLine($"\x1b[48;5;1m  [{Prefix}]: {message} \x1b[48;5;0m");
        }
        
        public static void PrintError(string msg, string stackTrace)
        {
            if (!ModInfo.ConsoleEnabled)
                return;
            // The given trace is appended unchanged after a newline, so the closing color code
            // follows its last line.
            Console.WriteLine($"\x1b[48;5;1m  [{Prefix}]: {msg}\n" + stackTrace + " \x1b[48;5;0m");
        }
        
        public static void PrintError(string msg)
        {
            if (!ModInfo.ConsoleEnabled)
                return;
            // Takes the current trace, splits it into lines and drops the first line, then rejoins
            // the rest with newlines.
            var stackTrace = Environment.StackTrace.Split('\n').Skip(1).ToArray();
            var result = string.Join("\n", stackTrace);
            Console.WriteLine($"\x1b[48;5;1m  [{Prefix}]: {msg}\n" + result + " \x1b[48;5;0m");
        }
        
        public static void PrintAction(string msg)
        {
            if (!ModInfo.ConsoleEnabled)
                return;
            Console.WriteLine($"\x1b[48;5;3m  [{Prefix}]: {msg} \x1b[48;5;0m");
        }
    }
}
