/*
 * Wraps a payload as one string field that holds encrypted data.
 */
namespace LorviVio.Models.Api;

public class EncryptedApiModel
{
    public string EncryptedData { get; set; }
}
