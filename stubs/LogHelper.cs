// Stand-in for the maker's logging library Log.SDK, which can't be had: writes each error to
// standard error.
using System;

namespace Log.SDK
{
    public class LogHelper
    {
        private Type type;

        public static LogHelper GetInstance(Type type)
        {
            return new LogHelper { type = type };
        }

        public void Error(Exception ex)
        {
            Console.Error.WriteLine("ERROR " + type.FullName + ": " + ex);
        }
    }
}
