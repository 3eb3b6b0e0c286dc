/*
 * Drives the page for adding a smart device. It scans for nearby operators through the transfer
 * service, lists each newly discovered one, marks the one with the strongest signal as closest,
 * and adds a tapped operator through the user remote service. Discovery arrives as
 * OperatorDiscoveredEvent, which is subscribed only between OnAppearing and OnDisappearing.
 * Discoveries are ignored until the stored operators have loaded and while an add is in progress.
 * A 15 second countdown started in OnAppearing opens the no-devices page if nothing was listed,
 * and a fixed set of demo devices can be added instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using Microsoft.Maui.Controls;

using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Events;
using TransferProtocolTypes = LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;

using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Mvvm;
using Prism.AppModel;

namespace LorviVio.ViewModels.AddSmartDevice
{ 
    internal partial class AddSmartDevicePageViewModel : BindableBase, IInitialize, IPageLifecycleAware
    {
        private IEventAggregator _eventAggregator;
        private INavigationService _navigationService;
        private ITransferService _transferService;
        private ITaskManager _taskManager;
        private IGsmService _gsmService;
        private IUserRemoteService _userRemoteService;
        private IAlertService _alertService;
        private IDatabaseService _databaseService;

        /// <summary>
        /// Backing field for ScanResults, the list bound to the page; entries are matched and
        /// updated by serial number rather than replaced.
        /// </summary>
        [PrismProperty]
        private ObservableCollection<OperatorModel> _scanResults;

        [PrismProperty]
        private ObservableCollection<DemoDeviceModel> _demoDevices;

        /// <summary>
        /// Backing field for PageState, which moves to AddingDevice when an add starts and then to
        /// DeviceAdded or FailedToAddDevice depending on the connection event.
        /// </summary>
        [PrismProperty]
        private AddSmartDevicePageStateEnum _pageState;

        [PrismProperty]
        private bool _showDemoModePopup;

        /// <summary>
        /// Operators already stored in the database; this is null until the background load in
        /// Initialize finishes, and while it is null every discovery is dropped.
        /// </summary>
        private List<OperatorModel> _addedOperators;
        /// <summary>
        /// A new timer is created in each OnAppearing; it is stopped by the first accepted
        /// discovery or on disappearing, and otherwise calls NoDevicesFound after 15 seconds.
        /// </summary>
        private TimerWithCancellation _scanCountDownTimer;
        /// <summary>
        /// Page-wide flag held for the whole of one add, so a second tap or new discovery results
        /// cannot interfere with it.
        /// </summary>
        private bool _operatorIsAdding;

        public AddSmartDevicePageViewModel(IEventAggregator eventAggregator, INavigationService navigationService, ITransferService transferService, ITaskManager taskManager, IGsmService gsmService, IUserRemoteService userRemoteService, IAlertService alertService, IDatabaseService databaseService)
        {
            _eventAggregator = eventAggregator;
            _navigationService = navigationService;
            _transferService = transferService;
            _taskManager = taskManager;
            _gsmService = gsmService;
            _userRemoteService = userRemoteService;
            _alertService = alertService;
            _databaseService = databaseService;

            // One lock is created for each handler marked PrismTapLockCommand, here in the
            // constructor so each exists before its command can run.
            _addDemoDeviceTappedCommandTapLock = new TapLock();
            _doneTappedCommandTapLock = new TapLock();
            _demoDeviceTappedCommandTapLock = new TapLock();
        }
    
        public void Initialize(INavigationParameters parameters)
        {
            // A new empty list is created each time the page is initialised, so results from an
            // earlier visit are not shown.
            ScanResults = new ObservableCollection<OperatorModel>();
            _transferService.StartScanningForOperators();
            // The database load runs in the background and is not awaited; its result lands in
            // _addedOperators, which OperatorDiscoveredEventHandler checks before accepting
            // anything.
            _ = Task.Run(async () =>
              {
                  List<OperatorModel> operators = await _databaseService.GetOperatorsAsync();
                  return _addedOperators = operators;
              });
            DemoDevices = _getDemoDevices();
            
        }
        [PrismCommand]
        private async void SmartDeviceTappedCommandHandler(OperatorModel operatorModel)
        {
            // Ignores the tap if this operator is already being added or if any other add is in
            // progress.
            if (operatorModel.AddDeviceState == AddSmartDeviceStateEnum.Adding || _operatorIsAdding)
            {
                return;
            }
            // Only an operator reporting APPBLUETOOTH_CONNECT_STATE_OK goes on; any other connect
            // state shows the already-connected alert and clears the model's connecting flag.
            if (operatorModel.Connectable != TransferProtocolTypes.CONNECT_STATE.APPBLUETOOTH_CONNECT_STATE_OK)
            {
                await _alertService.DisplayAlert(LanguageResource.AlreadyConnected, LanguageResource.DeviceAlreadyConnected, LanguageResource.Ok);
                _operatorIsAdding = false;
                operatorModel.ConnectingToOperator = false;
                return;
            }
            _operatorIsAdding = true;
            PageState = AddSmartDevicePageStateEnum.AddingDevice;
            operatorModel.AddDeviceState = AddSmartDeviceStateEnum.Adding;
            // Awaits the whole add; the returned connection event decides the page and model
            // states below.
            TransferProtocolTypes.CONNECTION_EVENT Event = await _userRemoteService.AddUserRemoteTemplate(operatorModel);
            // Event values not named in this switch change neither PageState nor the model, which
            // stay at AddingDevice and Adding.
            switch (Event)
            {
                case TransferProtocolTypes.CONNECTION_EVENT.CONNECT_PASS:
                    PageState = AddSmartDevicePageStateEnum.DeviceAdded;
                    operatorModel.AddDeviceState = AddSmartDeviceStateEnum.Added;
                    _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
                    break;
                // Device not registered: the page navigates to NoDevicesFoundPage with
                // DeviceNotRegistered set, and PageState and the model keep the states set above.
                case TransferProtocolTypes.CONNECTION_EVENT.CONNECT_NUMBER_NOT_IN_D5:
                    NavigationParameters navigationParameters = new NavigationParameters
                    {
                        {  "NoDevicesFoundNavigationModel", new NoDevicesFoundNavigationModel() { DeviceNotRegistered = true } }
                    };
                    await _navigationService.NavigateAsync("NoDevicesFoundPage", navigationParameters);
                    break;
                case TransferProtocolTypes.CONNECTION_EVENT.CONNECT_FAIL:
                case TransferProtocolTypes.CONNECTION_EVENT.CONNECT_NO_RESPONSE_FROM_D5:
                case TransferProtocolTypes.CONNECTION_EVENT.CONNECT_FAIL_BLE_STACK_ERROR:
                    PageState = AddSmartDevicePageStateEnum.FailedToAddDevice;
                    operatorModel.AddDeviceState = AddSmartDeviceStateEnum.Failed;
                    break;
            }

            // Reached on every path past the connect-state check; it frees the page for the next
            // tap and lets discovery updates through again.
            _operatorIsAdding = false;
        }

        [PrismTapLockCommand]
        private async Task AddDemoDeviceTappedCommandHandler()
        {
            // Only opens the demo popup; the chosen device is handled by
            // DemoDeviceTappedCommandHandler.
            ShowDemoModePopup = true;
        }

        [PrismTapLockCommand]
        private async Task DoneTappedCommandHandler()
        {
            await _navigationService.GoBackAsync();
        }

        [PrismTapLockCommand]
        private async Task DemoDeviceTappedCommandHandler(DemoDeviceModel demoDevice)
        {
            ShowDemoModePopup = false;
            // Dx, Vx and SDO4 SMART demos go through the user remote service. The two GSM products
            // go through the GSM service, with the flag set only for G-SPEAK ULTRA. Any other
            // product adds nothing but still publishes the update and goes back.
            switch (demoDevice.Product)
            {
                case ProductsEnum.UnknownDx:
                    await _userRemoteService.AddUserRemoteTemplateDemoMode(AddSmartDemoDeviceEnum.Dx);
                    break;
                case ProductsEnum.UnknownVx:
                    await _userRemoteService.AddUserRemoteTemplateDemoMode(AddSmartDemoDeviceEnum.Vx);
                    break;
                case ProductsEnum.SDO4Smart:
                    await _userRemoteService.AddUserRemoteTemplateDemoMode(AddSmartDemoDeviceEnum.Sdo);
                    break;
                case ProductsEnum.GUltra4g:
                    await _gsmService.AddGSMDeviceTemplateDemoMode(false);
                    break;
                case ProductsEnum.GSpeakUltra4g:
                    await _gsmService.AddGSMDeviceTemplateDemoMode(true);
                    break;
            }
            _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
            // Back navigation is dispatched to the main thread and is not awaited.
            _taskManager.InvokeOnMainThread(() =>
            {
                _navigationService.GoBackAsync();
            });
        }

        void OperatorDiscoveredEventHandler(OperatorModel discoveredModel)
        {
            // Writes a timestamp to the console for each discovery event received, before any
            // filtering.
            System.Console.WriteLine(DateTime.Now);

            if(_operatorIsAdding)
            {
                return;
            }
            if (_addedOperators == null)
            {
                return;
            }
            // Operators whose Uuid is already stored are not offered again.
            if (_addedOperators.FirstOrDefault(x => x.Uuid == discoveredModel.Uuid) != null)
            {
                return;
            }

            // Any accepted discovery cancels the no-devices countdown, even when its serial number
            // is already listed.
            _scanCountDownTimer.Stop();
            // Matching is by SerialNumber, so repeated advertisements from one device refresh its
            // Connectable and Rssi values instead of adding a duplicate row.
            OperatorModel existingOperator = ScanResults?.FirstOrDefault(x => x.SerialNumber == discoveredModel.SerialNumber);
            if (existingOperator != null)
            {
                existingOperator.Connectable = discoveredModel.Connectable;
                existingOperator.Rssi = discoveredModel.Rssi;
            }
            else
            {
                discoveredModel.AddDeviceState = AddSmartDeviceStateEnum.None;
                discoveredModel.Description = LanguageHelpers.Translate(discoveredModel.GetDescription());
                ScanResults?.Add(discoveredModel);
            }
            //Get Closest Operator

            if (ScanResults == null)
            {
                return;
            }
            // Closest means the highest Rssi. The search starts from the first entry and only a
            // strictly greater value replaces it, so ties keep the earlier entry; for example,
            // Rssi values -70, -55 and -80 give the -55 entry. The loop also clears IsClosest on
            // every entry, so only the winner stays marked.
            var operators = new List<OperatorModel>(ScanResults);
            var closestOperator = operators.First();
            foreach (var o in ScanResults)
            {
                o.IsClosest = false;
                if (o.Rssi > closestOperator.Rssi)
                {
                    closestOperator = o;
                }
            }

            // The winner is looked up again by serial number in the live list and flagged.
            OperatorModel foundOperator = ScanResults?.FirstOrDefault(x => x.SerialNumber == closestOperator.SerialNumber);
            if (foundOperator != null)
            {
                foundOperator.IsClosest = true;
            }
        }
    
        public void OnAppearing()
        {
            // The subscription and the timer are set up before scanning restarts, so the handler
            // is listening when results arrive.
            Subscribe();
            // The 15 second countdown has NoDevicesFound as its callback.
            _scanCountDownTimer = new TimerWithCancellation(TimeSpan.FromSeconds(15), NoDevicesFound);
            _scanCountDownTimer.Start();
            _transferService.StartScanningForOperators();
        }
    
        public void OnDisappearing()
        {
            // Undoes OnAppearing by stopping listening, scanning and the countdown; it relies on
            // OnAppearing having created the timer.
            Unsubscribe();
            _transferService.StopScanningForOperators();
            _scanCountDownTimer.Stop();
        }

        private void Subscribe()
        {
            _eventAggregator.GetEvent<OperatorDiscoveredEvent>().Subscribe(OperatorDiscoveredEventHandler);
        }
    
        private void Unsubscribe()
        {
            _eventAggregator.GetEvent<OperatorDiscoveredEvent>().Unsubscribe(OperatorDiscoveredEventHandler);
        }

        private async void NoDevicesFound()
        {
            NavigationParameters navigationParameters = new NavigationParameters
            {
                {  "NoDevicesFoundNavigationModel", new NoDevicesFoundNavigationModel() { NoDevicesFound = true } }
            };

            // Because of the ?. operator the check is false when ScanResults is null, so
            // navigation happens only when an existing list is empty.
            if (ScanResults?.Count < 1)
            {
                // Navigation is run through the task manager on the main thread.
                await _taskManager.InvokeOnMainThreadAsync(async () =>
                {
                    await _navigationService.NavigateAsync("NoDevicesFoundPage", navigationParameters);
                });
            }
        }

        private ObservableCollection<DemoDeviceModel> _getDemoDevices()
        {
            // Fixed demo catalogue shown in the popup; Product is the value
            // DemoDeviceTappedCommandHandler switches on, while Name, Image and Description are
            // for display.
            return new ObservableCollection<DemoDeviceModel>
            {
                new DemoDeviceModel
                {
                    Product = ProductsEnum.UnknownDx,
                    Name = "Dx",
                    Image = "device_dx.png",
                    Description = LanguageResource.GateDeviceDescription
                },
                new DemoDeviceModel
                {
                    Product = ProductsEnum.SDO4Smart,
                    Name= "SDO4 SMART",
                    Image = "device_sdo4.png",
                    Description = LanguageResource.GarageDeviceDescription
                },
                new DemoDeviceModel
                {
                    Product = ProductsEnum.UnknownVx,
                    Name= "Vx",
                    Image = "device_vx.png",
                    Description = LanguageResource.GateDeviceDescription
                },
                new DemoDeviceModel
                {
                    Product = ProductsEnum.GUltra4g,
                    Name="G-ULTRA",
                    Image = "device_gultra.png",
                    Description = LanguageResource.GsmDeviceDescription
                },
                new DemoDeviceModel
                {
                    Product = ProductsEnum.GSpeakUltra4g,
                    Name="G-SPEAK ULTRA",
                    Image = "device_gspeak.png",
                    Description = LanguageResource.GsmDeviceDescription
                },
            };
        }
    }
}
