/*
 * Request body identifying the user to remove by number alone.
 */
namespace LorviVio.Models.Api;

public class RemoveRemotesUserApiModel
{
    public string Number { get; set; }
}
