/*
 * Turns an operator's phone-user record into stored operator and activation rows.
 * AddUserRemoteTemplate reconnects through the transfer service, reads the user struct from the
 * operator's RAM and picks AddSlider, AddSwing or AddSdo by product type.
 * AddUserRemoteTemplateDemoMode builds that struct locally instead. Each Add method copies the
 * configuration version and permission flags onto the operator, then inserts or updates it. It
 * then rebuilds the operator's activations from the bitmask, carrying over names, icons and
 * favorites from the rows it deletes. Scanning is stopped before the connect and restarted on most
 * exits.
 */
using EnumsNET;
using DranoNoRemote.Utilities;
using LorviVio.Attributes;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Firmware.Structures;
using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using static LorviVio.Firmware.Enums.LogicalAddressesEnum;

namespace LorviVio.Services
{
    public class UserRemoteService : IUserRemoteService
    {
        private readonly ITransferService _transferService;
        private readonly IAlertService _alertService;
        /// <summary>
        /// Holds operators, activations and shared-access records; every Add method reads and
        /// writes through it.
        /// </summary>
        private readonly IDatabaseService _bleRemoteDatabase;
        private readonly ICustomToastService _toastService;
        private readonly IUserRegistrationService _userRegistrationService;
        private readonly ILoggerService _loggerService;

        public UserRemoteService(ITransferService transferService, IAlertService alertService,
            IDatabaseService bleRemoteDatabase, ICustomToastService toastService,
            IUserRegistrationService userRegistrationService, ILoggerService loggerService)
        {
            _transferService = transferService;
            _alertService = alertService;
            _bleRemoteDatabase = bleRemoteDatabase;
            _toastService = toastService;
            _userRegistrationService = userRegistrationService;
            _loggerService = loggerService;
        }

        /// <summary>
        /// Builds a demo operator without any device link. Its fresh Guid means the Add method
        /// always takes the insert path, and activationBitmask is filled with every bit below the
        /// given power of two.
        /// </summary>
        public async Task AddUserRemoteTemplateDemoMode(AddSmartDemoDeviceEnum operatorType)
        {
            var operatorModel =
                new OperatorModel { Uuid = Guid.NewGuid(), IsDemoOperator = true, Name = LanguageResource.DemoDevice };

            switch (operatorType)
            {
                // Dx demo: 2^15 − 1 = 32767 sets bits 0 to 14, so the first fifteen ordered slider
                // values get an activation.
                case AddSmartDemoDeviceEnum.Dx:
                    var dxUser = new AppPhoneUserRemote
                    {
                        configurationVersion = 0,
                        activationBitmask = (ushort)(Math.Pow(2, 15) - 1)
                    };
                    _loggerService.LogEvent("Adding demo operator", new { operatorModel, dxUser });
                    operatorModel.ProductCode = Firmware.Enums.InfraVersionProductCodeEnum.DX_CORE;
                    operatorModel.Description = operatorModel.GetDescription();
                    await AddSlider(operatorModel, dxUser);
                    break;
                // SDO demo: 2^10 − 1 = 1023 sets bits 0 to 9, which AddSdo maps onto
                // SdoActivationsEnum values in numeric order, NONE's position included.
                case AddSmartDemoDeviceEnum.Sdo:
                    var sdoUser = new AppMobileUserRemote
                    {
                        configVersion = 0,
                        activationBitmask = (ushort)(Math.Pow(2, 10) - 1)
                    };
                    _loggerService.LogEvent("Adding demo operator", new { operatorModel, sdoUser });
                    operatorModel.ProductCode = Firmware.Enums.InfraVersionProductCodeEnum.SDO4SMART;
                    operatorModel.Description = operatorModel.GetDescription();
                    await AddSdo(operatorModel, sdoUser);
                    break;
                // Vx demo: 2^12 − 1 = 4095 sets bits 0 to 11, enabling the first twelve ordered
                // swing values.
                case AddSmartDemoDeviceEnum.Vx:
                    var vxUser = new AppPhoneUserRemote
                    {
                        configurationVersion = 0,
                        activationBitmask = (ushort)(Math.Pow(2, 12) - 1)
                    };
                    _loggerService.LogEvent("Adding demo operator", new { operatorModel, vxUser });
                    operatorModel.ProductCode = Firmware.Enums.InfraVersionProductCodeEnum.VX_CORE;
                    operatorModel.Description = operatorModel.GetDescription();
                    await AddSwing(operatorModel, vxUser);
                    break;
            }
        }

        /// <summary>
        /// Reconnects to the operator, reads the phone user record from its RAM and stores it.
        /// Scanning is restarted on success and on every connect or RAM read failure.
        /// </summary>
        public async Task<CONNECTION_EVENT> AddUserRemoteTemplate(OperatorModel operatorModel)
        {
            // Drops any current link and halts scanning before the new connect. The 2500 ms pause
            // separates that teardown from the Connect call below.
            _transferService.Disconnect();
            _loggerService.LogEvent("Connection to operator failed", new { });
            _transferService.StopScanningForOperators();

            await Task.Delay(2500);

            // Connect needs a registration number. For a shared device it is the owner's number
            // from the shared-access record; otherwise it is the registered user's own number.
            string regNumber;

            if (operatorModel.IsSharedDevice)
            {
                var sharedAccessModel = await _bleRemoteDatabase.GetSharedAccessByGuidAsync(operatorModel.SharedAccessGuid);

                // Without the shared-access record there is no number to send, so CONNECT_FAIL is
                // returned before any connect attempt and before scanning is restarted.
                if (sharedAccessModel == null)
                {
                    return CONNECTION_EVENT.CONNECT_FAIL;
                }
                regNumber = sharedAccessModel.Owner.User.Number;
            }
            else
            {
                regNumber = (await _userRegistrationService.GetUserAsync()).Number;
            }

            var operatorConnected = await _transferService.Connect(regNumber, operatorModel);

            // A number the operator does not recognise ends quietly: the link is dropped, scanning
            // resumes and the event is returned. Unlike the general failure branch below, no toast
            // is shown and nothing is logged.
            if (operatorConnected.ConnectionEvent ==
                CONNECTION_EVENT.CONNECT_NUMBER_NOT_IN_D5)
            {
                _transferService.Disconnect();
                _transferService.StartScanningForOperators();
                return operatorConnected.ConnectionEvent;
            }

            // Every other non-success event shows a toast and is logged, then scanning resumes and
            // the event is returned unchanged.
            if (operatorConnected.ConnectionEvent !=
                CONNECTION_EVENT.CONNECT_SUCCESS)
            {
                _toastService.Long(LanguageResource.ConnectionFailed);
                _loggerService.LogEvent("Connection to operator failed", new { operatorConnected.ConnectionEvent });
                _transferService.StartScanningForOperators();
                return operatorConnected.ConnectionEvent;
            }

            // The product type decides which struct is read and which Add method stores it. A type
            // outside these cases reads nothing and falls through to restart scanning and return
            // CONNECT_SUCCESS.
            switch (operatorModel.ProductType)
            {
                case ProductsEnum.D5Smart:
                case ProductsEnum.D10Smart:
                case ProductsEnum.D3Smart:
                case ProductsEnum.D5SmartV2:
                case ProductsEnum.D10TurboSmart:
                case ProductsEnum.UnknownDx:
                case ProductsEnum.D20Smart:
                case ProductsEnum.D5EvoSmart:
                {
                    AppPhoneUserRemote dxUser = new();
                    // The request length is the serialized size of an empty struct, so the
                    // operator is asked for exactly one AppPhoneUserRemote's worth of bytes.
                    var dxPayload = ObjectToByteArrayConverter.ObjectToByteArray(dxUser);
                    var ramFileData = await _transferService.RequestRamObject(BleRemoteUser, dxPayload.Length);
                    // The link is closed as soon as the read returns, before the reply is checked
                    // or stored, so the database work below runs without a connection.
                    _transferService.Disconnect();

                    // A null reply and a reply for another logical address are both rejected; only
                    // data tagged BleRemoteUser is deserialized.
                    if (ramFileData != null
                        && ramFileData.RamFileLogicalAddressEnum ==
                        BleRemoteUser)
                    {
                        dxUser = ByteArrayToObjectConverter.ByteArrayToObject<AppPhoneUserRemote>(ramFileData.data);
                        await AddSlider(operatorModel, dxUser);
                    }
                    else
                    {
                        // A missing or wrong-address reply is reported as a failed connect and
                        // scanning is restarted.
                        _transferService.StartScanningForOperators();
                        return CONNECTION_EVENT.CONNECT_FAIL;
                    }

                    break;
                }
                case ProductsEnum.VSeries:
                case ProductsEnum.Vantage:
                case ProductsEnum.VertX:
                case ProductsEnum.Vector:
                case ProductsEnum.UnknownVx:
                {
                    // Vx operators send the same AppPhoneUserRemote layout as Dx ones; only the
                    // storing method differs, AddSwing instead of AddSlider.
                    AppPhoneUserRemote vxUser = new();
                    var vxPayload = ObjectToByteArrayConverter.ObjectToByteArray(vxUser);
                    var ramFileData = await _transferService.RequestRamObject(BleRemoteUser, vxPayload.Length);
                    _transferService.Disconnect();

                    if (ramFileData != null
                        && ramFileData.RamFileLogicalAddressEnum ==
                        BleRemoteUser)
                    {
                        vxUser = ByteArrayToObjectConverter.ByteArrayToObject<AppPhoneUserRemote>(ramFileData.data);
                        await AddSwing(operatorModel, vxUser);
                    }
                    else
                    {
                        _transferService.StartScanningForOperators();
                        return CONNECTION_EVENT.CONNECT_FAIL;
                    }

                    break;
                }
                case ProductsEnum.SDO4Smart:
                {
                    // SDO operators send the AppMobileUserRemote layout, so the request length is
                    // that struct's serialized size instead.
                    AppMobileUserRemote sdoUser = new();
                    var sdoPayload = ObjectToByteArrayConverter.ObjectToByteArray(sdoUser);
                    var ramFileData = await _transferService.RequestRamObject(BleRemoteUser, sdoPayload.Length);
                    _transferService.Disconnect();

                    if (ramFileData != null
                        && ramFileData.RamFileLogicalAddressEnum ==
                        BleRemoteUser)
                    {
                        sdoUser = ByteArrayToObjectConverter.ByteArrayToObject<AppMobileUserRemote>(ramFileData.data);
                        await AddSdo(operatorModel, sdoUser);
                    }
                    else
                    {
                        _transferService.StartScanningForOperators();
                        return CONNECTION_EVENT.CONNECT_FAIL;
                    }

                    break;
                }
            }

            // Reached after a stored read or an unlisted product type; the value returned is the
            // CONNECT_SUCCESS event from the connect.
            _transferService.StartScanningForOperators();
            return operatorConnected.ConnectionEvent;
        }

        /// <summary>
        /// Same pattern as AddSwing and AddSlider. The configuration version and two permission
        /// flags come from the struct, and the operator row is inserted when its Uuid is unknown
        /// and updated otherwise. An already stored shared device stops there with true, leaving
        /// its activations untouched. Any exception is logged and turns into false.
        /// </summary>
        private async Task<bool> AddSdo(OperatorModel operatorModel, AppMobileUserRemote appMobileUser)
        {
            try
            {
                _loggerService.LogEvent("Adding SDO", new { operatorModel, appMobileUser });
                operatorModel.ImageUri = "device_sdo4.png";
                var existingOperator = await _bleRemoteDatabase.GetOperatorByGuidAsync(operatorModel.Uuid);

                operatorModel.ConfigurationVersion = appMobileUser.configVersion;
                operatorModel.AllowedToViewAdmins = FlagHelper.IsRaised(appMobileUser.flags,
                    AppMobileUserRemoteFlag
                        .AppPhoneAllowedToViewAdminsFlag);
                operatorModel.AllowedToShareAccess = FlagHelper.IsRaised(appMobileUser.flags,
                    AppMobileUserRemoteFlag
                        .AppPhoneAllowedToShareAccessFlag);

                if (existingOperator is null)
                {
                    await _bleRemoteDatabase.AddOperatorAsync(operatorModel);
                }
                else
                {
                    await _bleRemoteDatabase.UpdateOperatorAsync(operatorModel);

                    if (existingOperator.IsSharedDevice)
                    {
                        return true;
                    }
                }

                // Unlike AddSwing and AddSlider, this backup holds every stored SDO4Smart
                // activation, not only this operator's. A trigger's name, icon or favorite may
                // therefore come from another SDO operator's row.
                var backupActivations = await _bleRemoteDatabase.GetActivationsAsync();
                backupActivations = backupActivations
                    .Where(x => x.ProductType == ProductsEnum.SDO4Smart)
                    .ToList();
                // Backups are read before this delete so that user-set names, icons and favorite
                // positions survive the rebuild.
                await _bleRemoteDatabase.DeleteOperatorActivationsAsync(operatorModel.Uuid);
                // i is the bit position, following Enum.GetValues, which lists the values sorted
                // by their numeric value.
                var i = 0;

                foreach (SdoActivationsEnum activation in Enum.GetValues(typeof(SdoActivationsEnum)))
                {
                    // NONE still uses up a bit position, so the values after it stay aligned with
                    // their place in the enum.
                    if (activation ==
                        SdoActivationsEnum.NONE)
                    {
                        i++;
                        continue;
                    }

                    // Bit i set means the i-th enum value is enabled; e.g. bitmask 5 (binary 101)
                    // enables positions 0 and 2 and skips position 1.
                    if ((appMobileUser.activationBitmask & (1 << i)) != 0)
                    {
                        // Matched by TriggerId. With no backup, the name comes from the enum
                        // Description and the icon from the SDO icon mapper, Favorite is false and
                        // FavoriteIndex is -1.
                        var activationModel = backupActivations.FirstOrDefault(x => x.TriggerId == (int)activation);
                        ActivationModel addActivationModel = new()
                        {
                            Name = activationModel?.Name ?? activation.AsString(EnumFormat.Description),
                            TriggerId = (int)activation,
                            IsDemoOperator = operatorModel.IsDemoOperator,
                            OperatorGuid = operatorModel.Uuid,
                            Favorite = activationModel is not null && activationModel.Favorite,
                            IconUri = activationModel?.IconUri ??
                                      Mappers.SdoActivationIconMapper.ToIcon((int)activation),
                            OperatorName = operatorModel.Name,
                            State = ActionFrameState.Idle,
                            FavoriteIndex = activationModel?.FavoriteIndex ?? -1,
                            ProductType = operatorModel.ProductType,
                        };

                        AddActivation(addActivationModel);
                    }

                    i++;
                }

                return true;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Stores a Vx operator the same way as AddSdo, but with the swing image, ordering and icon
        /// mapper.
        /// </summary>
        private async Task<bool> AddSwing(OperatorModel operatorModel, AppPhoneUserRemote appUser)
        {
            try
            {
                _loggerService.LogEvent("Adding Swing", new { operatorModel, appUser });
                operatorModel.ImageUri = "device_vx.png";
                var existingOperator = await _bleRemoteDatabase.GetOperatorByGuidAsync(operatorModel.Uuid);

                operatorModel.ConfigurationVersion = appUser.configurationVersion;
                operatorModel.AllowedToViewAdmins = FlagHelper.IsRaised(appUser.flags,
                    AppPhoneUserRemoteFlag
                        .AppPhoneAllowedToViewAdminsFlag);
                operatorModel.AllowedToShareAccess = FlagHelper.IsRaised(appUser.flags,
                    AppPhoneUserRemoteFlag
                        .AppPhoneAllowedToShareAccessFlag);

                if (existingOperator is null)
                {
                    await _bleRemoteDatabase.AddOperatorAsync(operatorModel);
                }
                else
                {
                    await _bleRemoteDatabase.UpdateOperatorAsync(operatorModel);

                    if (existingOperator.IsSharedDevice)
                    {
                        return true;
                    }
                }

                // The backup is this operator's own activations, further limited to the Vx product
                // types, and it is taken before the delete below.
                var backupActivations = await _bleRemoteDatabase.GetActivationsByOperatorGuidAsync(operatorModel.Uuid);

                backupActivations = backupActivations
                    .Where(x => x.ProductType == ProductsEnum.VSeries ||
                                   x.ProductType == ProductsEnum.Vector ||
                                   x.ProductType == ProductsEnum.Vantage ||
                                x.ProductType == ProductsEnum.VertX || x.ProductType == ProductsEnum.UnknownVx)
                    .ToList();
                await _bleRemoteDatabase.DeleteOperatorActivationsAsync(operatorModel.Uuid);

                var i = 0;

                // Bit positions follow the Order from each SwingActivationsEnum value's
                // BitmaskPosition attribute rather than the numeric value, so bit i maps to the
                // i-th value in that order.
                foreach (var activation in AttributeGetter
                             .EnumGetOrderedValues<SwingActivationsEnum, BitmaskPosition>(typeof(SwingActivationsEnum),
                                 x => x.Order).ToList())
                {
                    // activationBitmask is a ushort, so only positions 0 to 15 can be set; any
                    // ordered value past the sixteenth is never added.
                    if ((appUser.activationBitmask & (1 << i)) != 0)
                    {
                        var activationModel = backupActivations.FirstOrDefault(x => x.TriggerId == (int)activation);
                        ActivationModel addActivationModel = new()
                        {
                            Name = activationModel?.Name ?? activation.AsString(EnumFormat.Description),
                            TriggerId = (int)activation,
                            IsDemoOperator = operatorModel.IsDemoOperator,
                            OperatorGuid = operatorModel.Uuid,
                            Favorite = activationModel is not null && activationModel.Favorite,
                            IconUri = activationModel?.IconUri ??
                                      Mappers.SwingActivationIconMapper.ToIcon((int)activation),
                            OperatorName = operatorModel.Name,
                            State = ActionFrameState.Idle,
                            FavoriteIndex = activationModel?.FavoriteIndex ?? -1,
                            ProductType = operatorModel.ProductType,
                        };

                        AddActivation(addActivationModel);
                    }

                    i++;
                }

                return true;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Stores a Dx operator the same way as AddSdo; the activation rebuild is handed to
        /// SliderActivationMapping.
        /// </summary>
        private async Task<bool> AddSlider(OperatorModel operatorModel, AppPhoneUserRemote appUser)
        {
            try
            {
                _loggerService.LogEvent("Adding Slider", new { operatorModel, appUser });
                operatorModel.ImageUri = "device_dx.png";
                var existingOperator = await _bleRemoteDatabase.GetOperatorByGuidAsync(operatorModel.Uuid);

                operatorModel.ConfigurationVersion = appUser.configurationVersion;
                operatorModel.AllowedToViewAdmins = FlagHelper.IsRaised(appUser.flags,
                    AppPhoneUserRemoteFlag
                        .AppPhoneAllowedToViewAdminsFlag);
                operatorModel.AllowedToShareAccess = FlagHelper.IsRaised(appUser.flags,
                    AppPhoneUserRemoteFlag
                        .AppPhoneAllowedToShareAccessFlag);

                if (existingOperator is null)
                {
                    await _bleRemoteDatabase.AddOperatorAsync(operatorModel);
                }
                else
                {
                    await _bleRemoteDatabase.UpdateOperatorAsync(operatorModel);

                    if (existingOperator.IsSharedDevice)
                    {
                        return true;
                    }
                }

                // The backup is this operator's activations excluding any tagged SDO4Smart. It is
                // read before the delete so SliderActivationMapping can reuse their names, icons
                // and favorites.
                var backupActivations = await _bleRemoteDatabase.GetActivationsByOperatorGuidAsync(operatorModel.Uuid);
                backupActivations = backupActivations
                    .Where(x => x.ProductType != ProductsEnum.SDO4Smart)
                    .ToList();
                await _bleRemoteDatabase.DeleteOperatorActivationsAsync(operatorModel.Uuid);

                SliderActivationMapping(appUser, backupActivations, operatorModel);
                return true;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Walks SliderActivationsEnum in BitmaskPosition Order and adds one activation per set bit
        /// of appUser.activationBitmask; e.g. the demo value 32767 enables the first fifteen
        /// ordered values.
        /// </summary>
        private void SliderActivationMapping(AppPhoneUserRemote appUser, List<ActivationModel> backupActivations,
            OperatorModel operatorModel)
        {
            var i = 0;

            foreach (var activation in AttributeGetter
                         .EnumGetOrderedValues<SliderActivationsEnum, BitmaskPosition>(
                             typeof(SliderActivationsEnum), x => x.Order).ToList())
            {
                if ((appUser.activationBitmask & (1 << i)) != 0)
                {
                    // A backup with the same TriggerId keeps its name, icon, favorite flag and
                    // index. Otherwise the enum Description, the slider icon mapper, false and -1
                    // are used.
                    var activationModel = backupActivations.FirstOrDefault(x => x.TriggerId == (int)activation);
                    var name = activation.AsString(EnumFormat.Description);
                    ActivationModel addActivationModel = new()
                    {
                        Name = activationModel is not null ? activationModel.Name : name,
                        TriggerId = (int)activation,
                        IsDemoOperator = operatorModel.IsDemoOperator,
                        OperatorGuid = operatorModel.Uuid,
                        Favorite = activationModel is not null && activationModel.Favorite,
                        IconUri = activationModel?.IconUri ??
                                  Mappers.SliderActivationIconMapper.ToIcon((int)activation),
                        OperatorName = operatorModel.Name,
                        State = ActionFrameState.Idle,
                        FavoriteIndex = activationModel?.FavoriteIndex ?? -1,
                        ProductType = operatorModel.ProductType,
                    };

                    AddActivation(addActivationModel);
                }

                i++;
            }
        }

        /// <summary>
        /// Wraps a single insert; a database exception is logged and reported as false instead of
        /// being thrown.
        /// </summary>
        private async Task<bool> AddActivation(ActivationModel activationModel)
        {
            try
            {
                await _bleRemoteDatabase.AddActivationAsync(activationModel);
                return true;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e.Message, e);
                return false;
            }
        }
    }
}
