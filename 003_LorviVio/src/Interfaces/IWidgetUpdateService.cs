/*
 * Declares one request to update a widget, with no result.
 */
namespace LorviVio.Interfaces;

public interface IWidgetUpdateService
{
    void SendWidgetUpdateRequest();
}
