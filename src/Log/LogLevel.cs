/*
 * Defines the names of eight log levels as private string constants, ordered from the most severe,
 * emergency, to the least severe, debug.
 */
namespace solvaRel.VoiceAssistant.Soji.Log
{
    class LogLevel
    {
        private const string EMERGENCY = "emergency";
        private const string ALERT = "alert";
        private const string CRITICAL = "critical";
        private const string ERROR = "error";
        private const string WARNING = "warning";
        private const string NOTICE = "notice";
        private const string INFO = "info";
        private const string DEBUG = "debug";
    }
}
