/*
 * Abstract base for loggers: it holds an enable flag and a name that only subclasses can set, and
 * leaves every Log overload to them.
 */
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services
{
    public abstract class ILogger
    {
        public bool IsEnabled { get; set; }
        public string Name { get; protected set; }

        public abstract void Log(string message);
        public abstract void Log(string message, params object[] args);
        public abstract void Log(object value);
        public abstract void LogIf(bool condition, string message);
    }
}
