/*
 * Declares a logger contract with one method per severity, each taking a message and a list of
 * context strings, plus log, which takes the level name as its first argument.
 */
using System.Collections.Generic;

namespace solvaRel.VoiceAssistant.Soji.Log
{
    interface LoggerInterface
    {
        void emergency(string message, List<string> context);
        void alert(string message, List<string> context);
        void critical(string message, List<string> context);
        void error(string message, List<string> context);
        void warning(string message, List<string> context);
        void notice(string message, List<string> context);
        void info(string message, List<string> context);
        void debug(string message, List<string> context);
        void log(string level, string message, List<string> context);
    }
}
