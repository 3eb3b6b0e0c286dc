/*
 * Asks for the shared accesses belonging to one phone number.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class GetAccessesRequestModel
    {
        public string Number { get; set; }
    }
}
