/*
 * Request body pairing a user's number with a new player id.
 */
namespace LorviVio.Models.Api;


public class UpdateUserPlayerIdApiModel
{
    public string Number { get; set; }
    public string PlayerId { get; set; }
}
