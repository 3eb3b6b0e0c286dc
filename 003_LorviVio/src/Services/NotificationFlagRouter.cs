using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Models;
using LorviVio.NotificationFlags;
using Prism.Events;
using Shiny.Notifications;

namespace LorviVio.Services;

/// <summary>
/// Hands an operator's advert to the parser of its kind: garage doors (SDO4) to the garage parser,
/// gates (Dx and Vx) to the slider parser. Each parser keeps its state between adverts.
/// </summary>
public class NotificationFlagRouter
{
    private readonly NotificationFlagParserBase _garageParser;
    private readonly NotificationFlagParserBase _sliderParser;

    public NotificationFlagRouter(IEventAggregator eventAggregator, IDatabaseService bleRemoteDatabase,
        INotificationManager notificationManager)
    {
        _garageParser = new NotificationFlagParserGarage(eventAggregator, bleRemoteDatabase, notificationManager);
        _sliderParser = new NotificationFlagParserSlider(eventAggregator, bleRemoteDatabase, notificationManager);
    }

    public Task Route(OperatorModel operatorModel, RemoteAdvertisingPacket remoteAdvertisingPacket) =>
        (operatorModel.ProductType == ProductsEnum.SDO4Smart ? _garageParser : _sliderParser)
            .Parse(operatorModel, remoteAdvertisingPacket);
}
