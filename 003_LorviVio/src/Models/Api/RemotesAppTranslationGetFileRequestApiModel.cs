/*
 * Request body naming the language whose translation file is requested.
 */
namespace LorviVio.Models.Api;

public class RemotesAppTranslationGetFileRequestApiModel
{
    public string Language { get; set; }
}
