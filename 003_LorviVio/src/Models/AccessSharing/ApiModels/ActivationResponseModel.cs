/*
 * Wraps the single response code returned for an activation request.
 */
using LorviVio.Enums.AccessSharing;

namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class ActivationResponseModel
    {
        public ActionResponseEnum Response { get; set; }
    }
}
