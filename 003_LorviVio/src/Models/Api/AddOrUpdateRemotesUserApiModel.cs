/*
 * Request body describing one user by number, country, name, email, player id and update time,
 * plus two optional consent flags.
 */
namespace LorviVio.Models.Api;


public class AddOrUpdateRemotesUserApiModel
{
    public string Number { get; set; }
    public string Country { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string OneSignalPlayerId { get; set; }
    public DateTime UpdateTime { get; set; }
    /// <summary>
    /// Both consent flags start as null, so an unset choice stays distinct from an explicit false.
    /// </summary>
    public bool? ConsentMarketingCommunications { get; set; } = null;
    public bool? ConsentTechnicalBulletins { get; set; } = null;
}
