/*
 * Declares one asynchronous speech request that reports success as a boolean.
 */
namespace LorviVio.Interfaces;

public interface ITextToSpeechService
{
    public Task<bool> Speak(string text);
}
