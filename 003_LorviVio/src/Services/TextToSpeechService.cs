/*
 * Speaks text aloud unless the user has turned the preference off (it is on by default), and
 * returns true either way.
 */
using LorviVio.Interfaces;

namespace LorviVio.Services;

public class TextToSpeechService : ITextToSpeechService
{
    public async Task<bool> Speak(string text)
    {
        if (Microsoft.Maui.Storage.Preferences.Get("IsNotificationTextToSpeechEnabled", true))
        {
            await Microsoft.Maui.Media.TextToSpeech.SpeakAsync(text);
            return true;
        }

        return true;
    }
}
