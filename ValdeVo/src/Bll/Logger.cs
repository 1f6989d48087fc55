/*
 * Appends plain text lines and formatted exception reports to one log file per local calendar day
 * under a root folder set through SetPath. Both public methods return at once unless the enabled
 * flag is true. When it is true, they build the same file name and write under one shared lock, so
 * calls from different threads in this process never interleave their lines. LogError hands the
 * exception to WriteExceptionDetails, which walks the InnerException chain recursively and indents
 * each level one more space.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ValdeVo.Bll
{
    public static class Logger
    {
        /// <summary>
        /// Shared by LogMessage and LogError, so a full exception report is written as one block,
        /// never mixed with another call's lines.
        /// </summary>
        private static object locker = new object();
        private static string _root;
        /// <summary>
        /// Both logging methods check this first and write nothing while it is false.
        /// </summary>
        private static bool enabled = false;

        /// <summary>
        /// Sets the folder used by later log calls; a call made before this gets a file name built
        /// from a null root.
        /// </summary>
        public static void SetPath(string root)
        {
            _root = root;
        }

        public static void LogMessage(string message)
        {
            if (!enabled)
                return;

            // Uses local time, so the log file rolls over at local midnight, and the yyyyMMdd form
            // makes file names sort by date.
            var strDate = DateTime.Now.Date.ToString("yyyyMMdd");
            lock (locker)
            {
                // Joins the parts with a backslash, giving root, then a backslash, then the
                // eight-digit date, then ".log".
                string filename = _root + "\\" + strDate + ".log";
                // Creates the day's file empty when it does not exist yet, before it is opened for
                // appending.
                if (!File.Exists(filename))
                {
                    File.WriteAllText(filename, "");
                }

                // Append mode places each write at the end of the file, and FileShare.ReadWrite
                // lets other handles read or write the file while this one is open.
                using (var f = File.Open(filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (var sw = new StreamWriter(f))
                    {
                        sw.WriteLine(message);
                    }
                }
            }
        }

        public static void LogError(Exception exception)
        {
            if (!enabled)
                return;

            var strDate = DateTime.Now.Date.ToString("yyyyMMdd");
            lock (locker)
            {
                string filename = _root + "\\" + strDate + ".log";
                if (!File.Exists(filename))
                {
                    File.WriteAllText(filename, "");
                }

                using (var f = File.Open(filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (var sw = new StreamWriter(f))
                    {
                        WriteExceptionDetails(exception, sw, 0);
                    }
                }
            }
        }


        /// <summary>
        /// Writes exception details to <paramref name="writer"/>, using 
        /// <paramref name="level"/> to add indentations.
        /// </summary>
        private static void WriteExceptionDetails(Exception exception, StreamWriter writer, int level)
        {
            // One space per nesting level: the outer exception gets none, its inner exception one,
            // and the next inner exception two.
            string indent = new string(' ', level);

            if (level > 0)
            {
                writer.WriteLine(indent + "=== INNER EXCEPTION ===");
            }

            // Reads a public property by name through reflection and writes it only when it exists
            // and is not null; any failure while reading it is swallowed, so one bad property does
            // not cut the report short.
            Action<string> append = (string prop) =>
            {
                try
                {
                    var type = exception.GetType();

                    // Checks first that the property exists, so GetProperty is only called for a
                    // name the runtime type really has.
                    if (type.GetProperties().Any(x => x.Name == prop))
                    {

                        var propValue = type.GetProperty(prop).GetValue(exception);
                        if (propValue != null)
                        {
                            writer.Write("{0}{1}: {2}{3}",
                            indent, prop, propValue.ToString(), Environment.NewLine);
                        }
                    }
                }
                catch (Exception)
                {
                    //don't crash because of loggin issues
                }
            };

            // The runtime type is always written first, with no null check, so exception must not
            // be null.
            writer.Write("{0}{1}: {2}{3}",
                indent, "Type", exception.GetType().ToString(), Environment.NewLine);
            append("Message");
            append("HResult");
            append("HelpLink");
            append("Source");
            append("StackTrace");
            append("TargetSite");

            // Each entry of the exception's Data dictionary goes on its own line, with an extra
            // space after the indent.
            foreach (System.Collections.DictionaryEntry de in exception.Data)
            {
                writer.Write("{0} {1} = {2}{3}",
                     indent, de.Key, de.Value, Environment.NewLine);
            }

            // Recursion ends at the first exception whose InnerException is null; ++level passes
            // the next depth down, which adds one space of indent and the inner-exception header.
            if (exception.InnerException != null)
            {
                WriteExceptionDetails(
                    exception.InnerException,
                    writer,
                    ++level);
            }
        }

    }
}
