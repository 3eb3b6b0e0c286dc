/*
 * Request body naming the app whose version details are wanted.
 */
namespace LorviVio.Models.Api.AppUpdates;

public class GetAppVersionRequestApiModel
{
    public string AppName { get; set; }
}
