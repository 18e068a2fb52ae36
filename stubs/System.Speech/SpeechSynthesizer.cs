// Stand-in for Windows' System.Speech, which Mono does not have: compiled into
// the program where the OS is not Windows. It speaks by writing each sentence
// as a line to standard error.
using System;

namespace System.Speech.Synthesis
{
    public enum VoiceGender { Female }

    public enum VoiceAge { Teen }

    public class SpeechSynthesizer
    {
        public void SelectVoiceByHints(VoiceGender gender, VoiceAge age)
        {
        }

        public void SpeakAsync(string textToSpeak)
        {
            Console.Error.WriteLine(textToSpeak);
        }
    }
}
