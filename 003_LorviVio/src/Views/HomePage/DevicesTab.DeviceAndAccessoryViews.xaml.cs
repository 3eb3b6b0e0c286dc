/*
 * Builds the per-device menu of a devices tab in code, and an accessory screen that replaces it,
 * all inside the one container svContener. LoadTab stores and binds the device, then appends rows
 * in a fixed order: an optional command-mode control, a quick-action row, an information row,
 * history and event buttons, an actions row, an accessories row and a partition row, each row
 * shown only under its own condition. Tapping a row either navigates to another page or clears
 * svContener and draws a sub-screen, whose back arrow calls LoadTab again. AccessoireView loads
 * the device's accessories from the database, lets the user select one, and routes update, add and
 * delete through OpenSubMenu and DeleteCProcMedia. The device and the selection fields are shared
 * across these calls, so LoadTab must run before the accessory screen is used.
 */
using Ixvovia.Maui.Services;
using Microsoft.Extensions.DependencyInjection;
using LorviVio.Enums;
using LorviVio.Extensions;
using LorviVio.Network;
using LorviVio.Services;
using LorviVio.Utils;
using LorviVio.Utils.UiUtils;
using LorviVio.ViewModels.MiveRa;
using LorviVio.ViewModels.HomePage;
using LorviVio.Views.MessageMode;
using Prism.Events;
using Shiny.BluetoothLE;
using Shiny.Locations;
using Shiny.Notifications;
using Boot = LorviVio.ViewModels.MiveRa.Boot;

namespace LorviVio.Views.HomePage;

public partial class DevicesTab : ContentView
{
    /// <summary>
    /// The event aggregator and the GPS manager are handed to each MiveRaModeSelectionCtrl that
    /// LoadTab creates.
    /// </summary>
    private readonly IEventAggregator _eventAggregator;
    private readonly IGpsManager _gpsManager;
    private readonly IBluetoothLE _bluetoothLe;
    private readonly DbService _dbSrv;
    private readonly IResourceService _resourceService;
    private readonly IBookModeService _bookModeService;
    /// <summary>
    /// Accessory currently highlighted in the AccessoireView list, or null. The accessory buttons'
    /// tap handler sets and clears it, and LoadTab resets it.
    /// </summary>
    private T_Media _selectedDevice;
    /// <summary>
    /// Copy of _selectedDevice taken when Update or Delete is tapped; the delete confirmation and
    /// the deletion call read this copy.
    /// </summary>
    private T_Media _selectedAccessory;
    /// <summary>
    /// Device last passed to LoadTab. AccessoireView, the Add buttons and OpenSubMenu read it, and
    /// OpenSubMenu navigates only when it is non-null.
    /// </summary>
    private Idevice? _device;
    private bool _isModified;
    private readonly List<string> Logtags = new();
    private List<string> zoneInvolved = new();

    /// <summary>
    /// Accessories of _device as fetched by the latest AccessoireView call, in the reverse of the
    /// database order. The whole list is also handed to the accessories page. If a fetch throws,
    /// the previous contents stay.
    /// </summary>
    public List<T_Media> LstAccessoires { get; set; } = new();
    public List<MiveRaModeSelectionCtrl> Lstbn_modeAlarme { get; set; }

    public DevicesTab(IEventAggregator eventAggregator, IGpsManager gpsManager,
        IBluetoothLE bluetoothLe, DbService dbService, MiveRaService miveRaService,
        DemandesService demandesService, IResourceService resourceService, IBookModeService bookModeService,
        TableServices tableServices)
    {
        // Runs before anything else, so the XAML-defined controls svContener, ivDevice and
        // lbDeviceName exist before any method uses them.
        InitializeComponent();
        // Only these services are kept in fields; the constructor's other parameters are not
        // stored.
        _eventAggregator = eventAggregator;
        _gpsManager = gpsManager;
        _bluetoothLe = bluetoothLe;
        _dbSrv = dbService;
        _resourceService = resourceService;
        _bookModeService = bookModeService;
    }

    #region MAin Methods
    /// <summary>
    /// Met a jour la vue 
    /// </summary>
    /// <param name="device"></param>
    public void LoadTab(Idevice device)
    {
        // Rebuilds the whole tab for the given device on every call, including when a sub-screen's
        // back arrow calls it. The device is kept for AccessoireView and the accessory actions.
        _device = device;
        // Clears any accessory highlighted on an earlier accessory screen, so Update and Delete
        // start with nothing selected.
        _selectedDevice = null;
        #region Methodes Utils
        #region methode pour ouvrir message
        // Local handler shared by the three taps of the quick-action row. The tap handlers do not
        // wait for the navigation to finish, because the handler is async void.
        async void OpenMessage()
        {
            // The raw device type string serves as the tag that selects which messages are listed.
            string deviceStatus = MiveraStatusGetter.GetDeviceType(device);
            MyCommandTypesEnum cmd = MiveraStatusGetter.GetMyCommandType(device);
            var messages = MessageOperator.GetMessagesByTag(deviceStatus);
            // ListeDesMessages receives this tab under deviceView and the filtered messages under
            // Messages.
            await Shell.Current.GoToAsync(nameof(ListeDesMessages), new Dictionary<string, object>
            {
                { "deviceView", this },
                { "Messages", messages }
            });
        }

        #endregion
        #endregion

        #region Initialisation

        // Binding the device here is also what lets GestionPartitons find it, because that method
        // reads BindingContext rather than _device.
        BindingContext = device;
        // Lowered so the information-row test below matches in any case; for example, "O3+"
        // becomes "o3+" and hides that row.
        string proto = MiveraStatusGetter.GetDeviceType(device).ToLower();

        // system and orgId are locals captured by the info-screen closures, so those closures use
        // the values read during this LoadTab call.
        string system = CurrentApp.Account.DivCode;
        string orgId = device.orgStructSerial;
        // Uses the target alias when it has text, else falls back to aliasSrcName; for example, a
        // null target with source "Gate" shows "Gate".
        var alias = device.aliasTargetName == null || device.aliasTargetName == "" ? device.aliasSrcName : device.aliasTargetName;

        //Icon de Device
        ivDevice.SetImageSource(IconService.GetDeviceIcon(device));

        //Label Alias
        lbDeviceName.Text = alias;

        #region bouton Commander
        //on effacer tous les bouton si il y en a
        svContener.Clear();
        // Unlowered type string. The partition-row test later compares it ignoring case instead.
        string deviceStatus = MiveraStatusGetter.GetDeviceType(device);
        // The command mode decides both whether the command control is built and whether the
        // Actions row appears.
        MyCommandTypesEnum commandOperationMode = MiveraStatusGetter.GetMyCommandType(device);

        // The command control is built only when IsCommandModeAvailable approves this device and
        // mode. When present it is the first child of svContener, because the container was
        // cleared just before.
        if (MiveraStatusGetter.IsCommandModeAvailable(device, commandOperationMode))
        {
            // A fresh control is created on each LoadTab call, so earlier controls are dropped
            // together with the cleared content.
            var commandModeValues = new MiveRaModeSelectionCtrl(_eventAggregator, _gpsManager).BuildFromDevice(device, commandOperationMode);
            // If BuildFromDevice returns null, the ?. yields a null count, and null > 0 is false,
            // so nothing is added; a control with no modes is skipped too.
            if (commandModeValues?.BuildModeByDranoNoTypeEnum().Count > 0)
                svContener.Add(commandModeValues);
        }

        //Pour tous le monde


        Image img = new Image
        {
            Source = ImageSource.FromFile(@"MessageTab_drawable_message_icon.png"),
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 20,
            WidthRequest = 20,
            HorizontalOptions = LayoutOptions.Start
        };

        // The icon, the label and the arrow each get their own recognizer, all calling
        // OpenMessage, so a tap on any visible part of the row opens the messages.
        var messageViewGest = new TapGestureRecognizer();
        messageViewGest.Tapped += (s, e) =>
        {
            OpenMessage();
        };

        img.GestureRecognizers.Add(messageViewGest);

        // Row layout reused through the file: an Auto column for the icon, a Star column that
        // gives the label the remaining width, and an Auto column for the arrow.
        Grid gridMessage = new Grid
        {
            Margin = new Thickness(10, 5, 10, 5),
            Padding = new Thickness(10, 5, 10, 5),
            ColumnDefinitions =
        {
            new ColumnDefinition { Width = GridLength.Auto },
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Auto }
        },
            BackgroundColor = Color.FromArgb("#1864AB")
        };

        // The right arrow goes in the last Auto column and is aligned to the end, so it sits at
        // the right edge of the row.
        Image arrowImageMessage = new Image
        {
            Source = ImageSource.FromFile(@"demandestab_drawable_keyboard_right_arrow31x28.png"),
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 20,
            WidthRequest = 20,
            HorizontalOptions = LayoutOptions.End,
        };

        // The arrow's recognizer leads to the same message list as the icon's.
        var arrowGestMessage = new TapGestureRecognizer();
        arrowGestMessage.Tapped += (s, e) =>
        {
            OpenMessage();
        };

        arrowImageMessage.GestureRecognizers.Add(arrowGestMessage);
        // Label (colonne 1, occupant toute la largeur)

        var labelViewMessage = new Label
        {
            Text = "Action Rapide",
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start
        };

        // The label's recognizer makes the text itself tappable as well.
        var labelTextGestuMessage = new TapGestureRecognizer();
        labelTextGestuMessage.Tapped += (s, e) =>
        {
            OpenMessage();
        };

        labelViewMessage.GestureRecognizers.Add(labelTextGestuMessage);

        // Two-unit-high white bar that serves as the underline of the label.
        var boxViewMessage = new BoxView
        {
            HeightRequest = 2,
            Color = Colors.White
        };

        // Ajouter les éléments dans la grille
        gridMessage.Add(img, 0, 0);
        gridMessage.Add(labelViewMessage, 1, 0);
        gridMessage.Add(arrowImageMessage, 2, 0);
        // Placed in column 1, row index 1, so the underline lies beneath the label only, while the
        // icon and the arrow stay in row 0.
        gridMessage.Add(boxViewMessage, 1, 1);

        // The quick-action row is added for every device, after the optional command control.
        svContener.Add(gridMessage);

        #endregion

        #region Boutton Information
        //Pour la partie information
        if (device != null && proto is not ("gm" or "o3+" or "cguard" or "o2+"))
        {
            // Information row, built only for a non-null device whose lowered type is not gm, o3+,
            // cguard or o2+. Its icon, label and arrow each rebuild the same info screen.
            Grid grid = new Grid
            {
                Margin = new Thickness(10, 5, 10, 10),
                Padding = new Thickness(20, 20, 20, 20),
                ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            },
                BackgroundColor = Color.FromArgb("#1864AB")
            };
            Image infoImage = new Image
            {
                Source = ImageSource.FromFile(@"demandestab_drawable_ic_bull_info_icon31_24.png"),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Start
            };
            // Tapping the icon replaces the whole tab content with a UCDeviceInfo for this device,
            // plus a header whose left arrow returns to the menu through LoadTab.
            var _info = new TapGestureRecognizer();
            _info.Tapped += (s, e) =>
            {
                testInfo();
                void testInfo()
                {
                    // Clearing first means the device menu is gone until LoadTab runs again.
                    svContener.Clear();//on efface les contenus dans le contener
                    // The info control binds to the same device object that LoadTab received.
                    var info = new UCDeviceInfo()
                    {
                        BindingContext = device
                    };
                    // The info control receives this tab through viewActions before any of its
                    // properties are set.
                    info.viewActions = this;
                    svContener.Add(info);

                    #region logicInfo
                    // Aid, Account and DeviceType, and the zone status call, are set only for
                    // devices with a non-empty aid; otherwise those properties keep their
                    // defaults.
                    if (!string.IsNullOrEmpty(device.aid))
                    {
                        info.Aid = device.aid;
                        // Colons become underscores, so "A:B" becomes "A_B"; a null source stays
                        // null through ?. .
                        info.TableTag = device.centseStatus_description2_result5?.Replace(":", "_");
                        info.Account = device.account.ToString();
                        info.System = system;
                        // OrgId is the device's orgStructSerial, captured when LoadTab ran.
                        info.OrgId = orgId;
                        info.DeviceType = device.deviceType.ToString();
                        // MakeInfoZoneStatus returns a view, which is then removed from
                        // svContener, so that view does not stay a direct child of the container.
                        var todel = info.MakeInfoZoneStatus();
                        svContener.Remove(todel);
                    }

                    // These fields are set for every device. TableTag, System and OrgId are
                    // written again even when the aid branch has already set them.
                    info.Parent_Ident = device.centseStatus_ccspareaa_result1;
                    info.TableTag = device.centseStatus_description2_result5?.Replace(":", "_");
                    info.System = system;
                    info.OrgId = orgId;
                    // The two coordinates' string forms are joined with nothing between them; for
                    // example, 45.1 and 3.2 give "45.13.2".
                    info.Beacon = device.locOutLatitude + "" + device.locOutLongitude;

                    var lo = info.HideAppLocation();
                    #endregion

                    // The zone status grid is made visible for every device, including devices
                    // without an aid.
                    info.gridZoneStatus.IsVisible = true;
                    // Header of the info screen. The info icon and the label run RefreshInfo
                    // again, while the arrow goes back to the menu.
                    Image infoImage = new Image
                    {
                        Source = ImageSource.FromFile(@"demandestab_drawable_ic_bull_info_icon31_24.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 20,
                        WidthRequest = 20,
                        HorizontalOptions = LayoutOptions.Start
                    };
                    TapGestureRecognizer tg = new TapGestureRecognizer();
                    tg.Tapped += (s, e) =>
                    {
                        RefreshInfo();
                    };
                    infoImage.GestureRecognizers.Add(tg);
                    Grid grid = new Grid
                    {
                        Margin = new Thickness(10, 5, 10, 5),
                        Padding = new Thickness(20, 20, 20, 20),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        },
                        BackgroundColor = Color.FromArgb("#1864AB")
                    };

                    // Left arrow in the last column. Its tap calls LoadTab with the same device,
                    // which clears svContener and redraws the full menu.
                    Image arrowImageLeft = new Image
                    {
                        Source = ImageSource.FromFile(@"arrow_left.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 20,
                        WidthRequest = 20,
                        HorizontalOptions = LayoutOptions.End,
                    };
                    var arrowGestleft = new TapGestureRecognizer();
                    arrowGestleft.Tapped += (s, e) =>
                    {
                        // Returning this way also resets the accessory selection, because LoadTab
                        // nulls _selectedDevice.
                        LoadTab(device);
                    };
                    arrowImageLeft.GestureRecognizers.Add(arrowGestleft);
                    // Label (colonne 1, occupant toute la largeur)

                    var labelView = new Label
                    {
                        Text = "Information",
                        TextColor = Colors.White,
                        FontAttributes = FontAttributes.Bold,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start
                    };

                    // A tap on the header text calls RefreshInfo, the same as the header icon.
                    var labelTextGestu = new TapGestureRecognizer();
                    labelTextGestu.Tapped += (s, e) =>
                    {
                        RefreshInfo();
                    };

                    labelView.GestureRecognizers.Add(labelTextGestu);

                    var boxView = new BoxView
                    {
                        HeightRequest = 2,
                        Color = Colors.White
                    };

                    // Ajouter les éléments dans la grille
                    grid.Add(infoImage, 0, 0);
                    grid.Add(labelView, 1, 0);
                    grid.Add(arrowImageLeft, 2, 0);
                    grid.Add(boxView, 1, 1);

                    // The header is added after the info control, so it appears below it in the
                    // container.
                    svContener.Add(grid);
                }
                // RefreshInfo runs once after the screen is built; the header taps can call it
                // again later.
                RefreshInfo();
            };

            infoImage.GestureRecognizers.Add(_info);

            // The label of the menu row reads "Informations", while the header on the info screen
            // reads "Information".
            var labelView = new Label
            {
                Text = "Informations",
                TextColor = Colors.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };

            // Same info-screen build as the icon's handler, attached to the label so that a tap on
            // the text behaves the same.
            var labelTextGestu = new TapGestureRecognizer();
            labelTextGestu.Tapped += (s, e) =>
            {
                testInfo();
                void testInfo()
                {
                    svContener.Clear();//on efface les contenus dans le contener
                    var info = new UCDeviceInfo()
                    {
                        BindingContext = device
                    };
                    info.viewActions = this;
                    svContener.Add(info);

                    #region logicInfo
                    // Same aid rule as in the icon's handler: account-level fields only when aid
                    // has text.
                    if (!string.IsNullOrEmpty(device.aid))
                    {
                        info.Aid = device.aid;
                        info.TableTag = device.centseStatus_description2_result5?.Replace(":", "_");
                        info.Account = device.account.ToString();
                        info.System = system;
                        info.OrgId = orgId;
                        info.DeviceType = device.deviceType.ToString();
                        var todel = info.MakeInfoZoneStatus();
                        svContener.Remove(todel);
                    }

                    info.Parent_Ident = device.centseStatus_ccspareaa_result1;
                    info.TableTag = device.centseStatus_description2_result5?.Replace(":", "_");
                    info.System = system;
                    info.OrgId = orgId;
                    info.Beacon = device.locOutLatitude + "" + device.locOutLongitude;

                    var lo = info.HideAppLocation();
                    #endregion

                    info.gridZoneStatus.IsVisible = true;
                    Image infoImage = new Image
                    {
                        Source = ImageSource.FromFile(@"demandestab_drawable_ic_bull_info_icon31_24.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 20,
                        WidthRequest = 20,
                        HorizontalOptions = LayoutOptions.Start
                    };
                    TapGestureRecognizer tg = new TapGestureRecognizer();
                    tg.Tapped += (s, e) =>
                    {
                        RefreshInfo();
                    };
                    infoImage.GestureRecognizers.Add(tg);
                    Grid grid = new Grid
                    {
                        Margin = new Thickness(10, 5, 10, 5),
                        Padding = new Thickness(20, 20, 20, 20),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        },
                        BackgroundColor = Color.FromArgb("#1864AB")
                    };

                    Image arrowImageLeft = new Image
                    {
                        Source = ImageSource.FromFile(@"arrow_left.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 20,
                        WidthRequest = 20,
                        HorizontalOptions = LayoutOptions.End,
                    };
                    var arrowGestleft = new TapGestureRecognizer();
                    arrowGestleft.Tapped += (s, e) =>
                    {
                        // As in the icon's handler, the back arrow rebuilds the menu for the same
                        // device.
                        LoadTab(device);
                    };
                    arrowImageLeft.GestureRecognizers.Add(arrowGestleft);
                    // Label (colonne 1, occupant toute la largeur)

                    var labelView = new Label
                    {
                        Text = "Information",
                        TextColor = Colors.White,
                        FontAttributes = FontAttributes.Bold,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start
                    };

                    var labelTextGestu = new TapGestureRecognizer();
                    labelTextGestu.Tapped += (s, e) =>
                    {
                        RefreshInfo();
                    };

                    labelView.GestureRecognizers.Add(labelTextGestu);

                    var boxView = new BoxView
                    {
                        HeightRequest = 2,
                        Color = Colors.White
                    };

                    // Ajouter les éléments dans la grille
                    grid.Add(infoImage, 0, 0);
                    grid.Add(labelView, 1, 0);
                    grid.Add(arrowImageLeft, 2, 0);
                    grid.Add(boxView, 1, 1);

                    svContener.Add(grid);
                }
                RefreshInfo();
            };

            labelView.GestureRecognizers.Add(labelTextGestu);


            // The right arrow of the information row in the menu.
            var arrowImage = new Image
            {
                Source = ImageSource.FromFile(@"demandestab_drawable_keyboard_right_arrow31x28.png"),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
            };
            // Third copy of the info-screen build, for the row's arrow. A change to the info
            // screen has to be made in all three handlers to keep them alike.
            var _infoGue = new TapGestureRecognizer();
            _infoGue.Tapped += (s, e) =>
            {
                testInfo();
                void testInfo()
                {
                    svContener.Clear();//on efface les contenus dans le contener
                    var info = new UCDeviceInfo()
                    {
                        BindingContext = device
                    };
                    info.viewActions = this;
                    svContener.Add(info);

                    #region logicInfo
                    if (!string.IsNullOrEmpty(device.aid))
                    {
                        info.Aid = device.aid;
                        info.TableTag = device.centseStatus_description2_result5?.Replace(":", "_");
                        info.Account = device.account.ToString();
                        info.System = system;
                        info.OrgId = orgId;
                        info.DeviceType = device.deviceType.ToString();
                        var todel = info.MakeInfoZoneStatus();
                        svContener.Remove(todel);
                    }

                    info.Parent_Ident = device.centseStatus_ccspareaa_result1;
                    info.TableTag = device.centseStatus_description2_result5?.Replace(":", "_");
                    info.System = system;
                    info.OrgId = orgId;
                    info.Beacon = device.locOutLatitude + "" + device.locOutLongitude;

                    var lo = info.HideAppLocation();
                    #endregion

                    info.gridZoneStatus.IsVisible = true;
                    Image infoImage = new Image
                    {
                        Source = ImageSource.FromFile(@"demandestab_drawable_ic_bull_info_icon31_24.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 20,
                        WidthRequest = 20,
                        HorizontalOptions = LayoutOptions.Start
                    };
                    TapGestureRecognizer tg = new TapGestureRecognizer();
                    tg.Tapped += (s, e) =>
                    {
                        RefreshInfo();
                    };
                    infoImage.GestureRecognizers.Add(tg);
                    Grid grid = new Grid
                    {
                        Margin = new Thickness(10, 5, 10, 5),
                        Padding = new Thickness(20, 20, 20, 20),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        },
                        BackgroundColor = Color.FromArgb("#1864AB")
                    };

                    Image arrowImageLeft = new Image
                    {
                        Source = ImageSource.FromFile(@"arrow_left.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HeightRequest = 20,
                        WidthRequest = 20,
                        HorizontalOptions = LayoutOptions.End,
                    };
                    var arrowGestleft = new TapGestureRecognizer();
                    arrowGestleft.Tapped += (s, e) =>
                    {
                        LoadTab(device);
                    };
                    arrowImageLeft.GestureRecognizers.Add(arrowGestleft);
                    // Label (colonne 1, occupant toute la largeur)

                    var labelView = new Label
                    {
                        Text = "Information",
                        TextColor = Colors.White,
                        FontAttributes = FontAttributes.Bold,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start
                    };

                    var labelTextGestu = new TapGestureRecognizer();
                    labelTextGestu.Tapped += (s, e) =>
                    {
                        RefreshInfo();
                    };

                    labelView.GestureRecognizers.Add(labelTextGestu);

                    var boxView = new BoxView
                    {
                        HeightRequest = 2,
                        Color = Colors.White
                    };

                    // Ajouter les éléments dans la grille
                    grid.Add(infoImage, 0, 0);
                    grid.Add(labelView, 1, 0);
                    grid.Add(arrowImageLeft, 2, 0);
                    grid.Add(boxView, 1, 1);

                    svContener.Add(grid);
                }
                RefreshInfo();
            };

            // The arrow opens the same info screen as the icon and the label.
            arrowImage.GestureRecognizers.Add(_infoGue);

            var boxView = new BoxView
            {
                HeightRequest = 2,
                Color = Colors.White
            };

            // Ajouter les éléments dans la grille
            grid.Add(infoImage, 0, 0);
            grid.Add(labelView, 1, 0);
            grid.Add(arrowImage, 2, 0);
            // The underline sits under the label column, as in the quick-action row.
            grid.Add(boxView, 1, 1);

            // The information row is appended after the quick-action row.
            svContener.Add(grid);
        }
        #endregion

        #region Button Archive
        //Pour la partie Archive
        if (device != null)
        {
            if (true)
            {
                // History and events row: two equal Star columns, each holding a menu button built
                // with the same colours and margin.
                var grid = new Grid
                {
                    Margin = new Thickness(10, 5, 10, 10),
                    Padding = new Thickness(20, 20, 20, 20),
                    ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                    BackgroundColor = Color.FromArgb("#1864AB")
                };

                // Bouton Historique
                var btnHistorique = new ButtonUtils.ButMenuBuilder()
                    .SetText("Historique", Color.FromArgb("#FFFFFFFF"))
                    .SetBold()
                    .SetBackgroundColor(Color.FromArgb("#FF1864AB"))
                    .SetMargin(3)
                    .Build(true)
                    .SetClickOfButton(async () =>
                    {
                        // Opens StatView with this tab under viewAct; the click handler awaits the
                        // navigation.
                        await NavigationController.NavigateTo(nameof(StatView), new Dictionary<string, object>
                        {
                            { "viewAct", this }
                        });
                    });

                // grid.Add already puts the button in column 0; the SetColumn call that follows
                // sets the same column.
                grid.Add(btnHistorique, 0, 0);

                Grid.SetColumn(btnHistorique, 0);

                var btnEvenement = new ButtonUtils.ButMenuBuilder()
                    .SetText("Evénements", Color.FromArgb("#FFFFFFFF"))
                    .SetBold()
                    .SetBackgroundColor(Color.FromArgb("#FF1864AB"))
                    .SetMargin(3)
                    .Build(true)
                    .SetClickOfButton(async () =>
                    {
                        // Opens the strictScroll page with this tab and the device's ident, under
                        // the key OrdreId.
                        await NavigationController.NavigateTo(nameof(strictScroll), new()
                        {
                            { "viewAct", this },
                            { "OrdreId", device.ident }
                        });
                    });

                // Bouton Événements
                grid.Add(btnEvenement, 1, 0);

                Grid.SetColumn(btnEvenement, 1);

                // Added for every non-null device, after the information row.
                svContener.Add(grid);
            }

        }
        #endregion

        #region Boutton Action
        //Pour la partie Action
        if (!commandOperationMode.IsEqualTo(MyCommandTypesEnum.ComNotAlarmMode) && device != null)
        {
            // Actions row, shown for a non-null device unless the command mode equals
            // ComNotAlarmMode.
            Grid grid = new Grid
            {
                Margin = new Thickness(10, 5, 10, 10),
                Padding = new Thickness(20, 20, 20, 20),
                ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            },
                BackgroundColor = Color.FromArgb("#1864AB")
            };

            Image calmImage = new Image
            {
                Source = ImageSource.FromFile(@"demandestab_drawable_ic_bull_locked_iconbig30.png"),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Start
            };
            // The icon, the label and the arrow each navigate to the route "pagEvenement" with
            // this tab and the device. The route is a literal string, so renaming that page does
            // not update it.
            var _action = new TapGestureRecognizer();
            _action.Tapped += (s, e) =>
            {
                NavigateAction();
                async void NavigateAction()
                {
                    await NavigationController.NavigateTo("pagEvenement", new()
                {
                    { "viewAct", this },
                    { "device" , device}
                });
                }
            };
            calmImage.GestureRecognizers.Add(_action);
            // Label (colonne 1, occupant toute la largeur)
            var labelView = new Label
            {
                Text = "Actions",
                TextColor = Colors.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };

            // Same navigation as the icon, triggered from the label text.
            var _actLab = new TapGestureRecognizer();
            _actLab.Tapped += (s, e) =>
            {
                NavigateAction();
                async void NavigateAction()
                {
                    await NavigationController.NavigateTo("pagEvenement", new()
                {
                    { "viewAct", this },
                    { "device" , device}
                });
                }
            };

            labelView.GestureRecognizers.Add(_actLab);

            Image arrowImage = new Image
            {
                Source = ImageSource.FromFile(@"demandestab_drawable_keyboard_right_arrow31x28.png"),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
            };

            // Same navigation again for the right arrow.
            var arrowGest = new TapGestureRecognizer();
            arrowGest.Tapped += (s, e) =>
            {
                NavigateAction();
                async void NavigateAction()
                {
                    await NavigationController.NavigateTo("pagEvenement", new()
                {
                    { "viewAct", this },
                    { "device" , device}
                });
                }
            };

            arrowImage.GestureRecognizers.Add(arrowGest);

            var boxView = new BoxView
            {
                HeightRequest = 2,
                Color = Colors.White
            };

            // Ajouter les éléments dans la grille
            grid.Add(calmImage, 0, 0);
            grid.Add(labelView, 1, 0);
            grid.Add(arrowImage, 2, 0);
            grid.Add(boxView, 1, 1);

            // The actions row follows the history and events row.
            svContener.Add(grid);
        }

        #endregion

        #region Boutton Accessoires
        //Pour la partie accesoire
        if (device != null)
        {
            
            // Accessories row, shown for every non-null device.
            Grid grid = new Grid
            {
                Margin = new Thickness(10, 5, 10, 10),
                Padding = new Thickness(20, 20, 20, 20),
                ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            },
                BackgroundColor = Color.FromArgb("#1864AB")
            };

            Image accesoiresImg = new Image
            {
                Source = ImageSource.FromFile(@"pagquartier_drawable_round_warning_amber30.png"),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Start
            };
            // All three elements call AccessoireView, which replaces the menu with the accessory
            // screen.
            var _acces = new TapGestureRecognizer();
            _acces.Tapped += (s, e) =>
            {
                AccessoireView();
            };
            accesoiresImg.GestureRecognizers.Add(_acces);
            // Label (colonne 1, occupant toute la largeur)
            var labelView = new Label
            {
                Text = "Accessoires",
                TextColor = Colors.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };

            var _acceLab = new TapGestureRecognizer();
            _acceLab.Tapped += (s, e) =>
            {
                AccessoireView();
            };
            labelView.GestureRecognizers.Add(_acceLab);

            Image arrowImage = new Image
            {
                Source = ImageSource.FromFile(@"demandestab_drawable_keyboard_right_arrow31x28.png"),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
            };
            var _acceArrow = new TapGestureRecognizer();
            _acceArrow.Tapped += (s, e) =>
            {
                AccessoireView();
            };

            arrowImage.GestureRecognizers.Add(_acceArrow);

            var boxView = new BoxView
            {
                HeightRequest = 2,
                Color = Colors.White
            };

            // Ajouter les éléments dans la grille
            grid.Add(accesoiresImg, 0, 0);
            grid.Add(labelView, 1, 0);
            grid.Add(arrowImage, 2, 0);
            grid.Add(boxView, 1, 1);

            // The accessories row is added after the actions row, or after the history row when
            // actions are hidden.
            svContener.Add(grid);
        }
        #endregion

        #region Boutton Gestion
        //Pour la partie Gestion    
        if (deviceStatus.Equals(MiveraConst.PART_PROT_KT4, StringComparison.OrdinalIgnoreCase))
        {
            // Partition row, shown only when the unlowered device type equals
            // MiveraConst.PART_PROT_KT4, ignoring case.
            Grid grid = new Grid
            {
                Margin = new Thickness(10, 5, 10, 10),
                Padding = new Thickness(20, 20, 20, 20),
                ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            },
                BackgroundColor = Color.FromArgb("#1864AB")
            };

            Image calmImage = new Image
            {
                Source = ImageSource.FromFile(@"messagetab_drawable_message_icon.png"),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Start
            };

            // Each element calls GestionPartitons, which navigates only when BindingContext holds
            // an Idevice.
            var _gestKTT = new TapGestureRecognizer();
            _gestKTT.Tapped += (s, e) =>
            {
                GestionPartitons();
            };
            calmImage.GestureRecognizers.Add(_gestKTT);

            // Label (colonne 1, occupant toute la largeur)
            var labelView = new Label
            {
                Text = "Gestion des partitions",
                TextColor = Colors.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };

            var _gestKTTLabel = new TapGestureRecognizer();
            _gestKTTLabel.Tapped += (s, e) =>
            {
                GestionPartitons();
            };

            labelView.GestureRecognizers.Add(_gestKTTLabel);

            Image arrowImage = new Image
            {
                Source = ImageSource.FromFile(@"demandestab_drawable_keyboard_right_arrow31x28.png"),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
            };

            var _gestKTTArrow = new TapGestureRecognizer();
            _gestKTTArrow.Tapped += (s, e) =>
            {
                GestionPartitons();
            };

            arrowImage.GestureRecognizers.Add(_gestKTTArrow);

            var boxView = new BoxView
            {
                HeightRequest = 2,
                Color = Colors.White
            };

            // Ajouter les éléments dans la grille
            grid.Add(calmImage, 0, 0);
            grid.Add(labelView, 1, 0);
            grid.Add(arrowImage, 2, 0);
            grid.Add(boxView, 1, 1);

            // The partition row is the last element added to the menu.
            svContener.Add(grid);
        }
        #endregion
        #endregion
    }
    #endregion

    #region Endpoints
    /// <summary>
    /// Replaces the tab content with the accessory screen for _device: a header leading to the
    /// accessories page, a static caption, the list loaded from the database and the action
    /// buttons. It relies on LoadTab having set _device.
    /// </summary>
    public void AccessoireView()
    {
        #region Accessoire View
        // The device menu is gone after this; the Update, Delete and Add buttons here do not
        // redraw it.
        svContener.Clear();//on efface les contenus dans le contener

        Image rightSideArrowImageViewAccViewtop = new Image
        {
            Source = ImageSource.FromFile(@"demandestab_drawable_keyboard_right_arrow31x28.png"),
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 20,
            WidthRequest = 20,
            HorizontalOptions = LayoutOptions.End,
        };
        // The top header's arrow, icon and label all call OpenMessageAccessoire, the local
        // function at the end of this method.
        var rightSideArrowImageViewAccViewtopGes = new TapGestureRecognizer();
        rightSideArrowImageViewAccViewtopGes.Tapped += (s, e) =>
        {
            OpenMessageAccessoire();
        };
        rightSideArrowImageViewAccViewtop.GestureRecognizers.Add(rightSideArrowImageViewAccViewtopGes);

        Grid gridMessageViewAccTop = new Grid
        {
            Margin = new Thickness(10, 5, 10, 5),
            Padding = new Thickness(10, 5, 10, 5),
            ColumnDefinitions =
        {
            new ColumnDefinition { Width = GridLength.Auto },
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Auto }
        },
            BackgroundColor = Color.FromArgb("#1864AB")
        };

        Image imgAccViewtop = new Image
        {
            Source = ImageSource.FromFile(@"pagquartier_drawable_round_warning_amber30.png"),
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 20,
            WidthRequest = 20,
            HorizontalOptions = LayoutOptions.Start
        };
        var imgAccViewtopges = new TapGestureRecognizer();
        imgAccViewtopges.Tapped += (s, e) =>
        {
            OpenMessageAccessoire();
        };
        imgAccViewtop.GestureRecognizers.Add(imgAccViewtopges);

        // Label (colonne 1, occupant toute la largeur)

        var labelViewAccViewtop = new Label
        {
            Text = "Accessoires",
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start
        };

        var labelView_AccViewtop = new TapGestureRecognizer();
        labelView_AccViewtop.Tapped += (s, e) =>
        {
            OpenMessageAccessoire();
        };

        labelViewAccViewtop.GestureRecognizers.Add(labelView_AccViewtop);

        var boxViewAccViewtop = new BoxView
        {
            HeightRequest = 2,
            Color = Colors.White
        };

        // Ajouter les éléments dans la grille
        gridMessageViewAccTop.Add(imgAccViewtop, 0, 0);
        gridMessageViewAccTop.Add(labelViewAccViewtop, 1, 0);
        gridMessageViewAccTop.Add(rightSideArrowImageViewAccViewtop, 2, 0);
        gridMessageViewAccTop.Add(boxViewAccViewtop, 1, 1);

        // The top header is the first child of the cleared container.
        svContener.Add(gridMessageViewAccTop);
        // The second header shows only the caption; none of its views gets a tap recognizer.
        Grid gridMessageViewAccBot = new Grid
        {
            Margin = new Thickness(10, 5, 10, 5),
            Padding = new Thickness(10, 5, 10, 5),
            ColumnDefinitions =
        {
            new ColumnDefinition { Width = GridLength.Auto },
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Auto }
        },
            BackgroundColor = Color.FromArgb("#1864AB")
        };

        Image imgAccViewbot = new Image
        {
            Source = ImageSource.FromFile(@"MessageTab_drawable_message_icon.png"),
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 20,
            WidthRequest = 20,
            HorizontalOptions = LayoutOptions.Start
        };

        var labelViewAccViewbot = new Label
        {
            Text = "Voir tous les accessoires",
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start
        };

        var boxViewAccViewbot = new BoxView
        {
            HeightRequest = 2,
            Color = Colors.White
        };

        // Ajouter les éléments dans la grille
        gridMessageViewAccBot.Add(imgAccViewbot, 0, 0);
        gridMessageViewAccBot.Add(labelViewAccViewbot, 1, 0);
        gridMessageViewAccBot.Add(boxViewAccViewbot, 1, 1);
        // The caption header sits above the accessory list or above the single add button.
        svContener.Add(gridMessageViewAccBot);

        #region get access data
        // The database lookup keys are the device ident, the account DivCode and the device's
        // orgStructSerial.
        string orgId = _device?.orgStructSerial;
        string system = CurrentApp.Account.DivCode;
        // Clears the copy so that a choice from an earlier screen is not reused by Update or
        // Delete.
        _selectedAccessory = null;
        // Any exception from the fetch is swallowed. LstAccessoires then keeps what it held
        // before: the empty list on first use, or the list from an earlier call.
        try
        {
            LstAccessoires = _dbSrv.FetchT_MediaByIdentParentFromCen(_device.ident, system, orgId);
            // Reverses in place, so the list is shown, and passed to pagAccessoire, in the reverse
            // of the database order.
            LstAccessoires.Reverse();
        }
        catch (Exception e)
        {
            // ignored
        }
        #endregion

        #endregion

        // A non-empty list gets the selectable entries plus Update, Delete and Add; an empty one
        // gets only an add button.
        if (LstAccessoires.Count != 0)
        {
            #region Les accessoires Dispo
            // Vertical stack with one block per accessory, each block being the description button
            // above an info grid.
            var accialois = new StackLayout();
            foreach (T_Media med in LstAccessoires)
            {
                StackLayout stack = new StackLayout();
                // Shows the accessory's desc. CornflowerBlue marks it unselected and DarkBlue
                // marks it selected.
                var accDescBtn = new Button
                {
                    Text = med.desc,
                    BackgroundColor = Colors.CornflowerBlue,
                    WidthRequest = 0,
                    TextColor = Colors.White,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest= 70
                };

                var labelViewAccessoirbot = new Label
                {
                    Text = "Selectionner l'accessoire",
                    TextColor = Colors.White,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };

                Image imgAccViewbotAccess = new Image
                {
                    Source = ImageSource.FromFile(@"MessageTab_drawable_message_icon.png"),
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    HorizontalOptions = LayoutOptions.Start
                };


                Image rightSideArrowImageViewAccView = new Image
                {
                    Source = ImageSource.FromFile(@"demandestab_drawable_keyboard_right_arrow31x28.png"),
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    HorizontalOptions = LayoutOptions.End,
                };

                // Single selection, compared by ident. A tap with nothing selected picks this
                // accessory, and a tap on the selected one clears it. A tap on another accessory
                // while one is selected does nothing; for example, with A selected, tapping B
                // leaves A selected and B unchanged.
                var btnGestture = new TapGestureRecognizer();
                btnGestture.Tapped += (s, e) =>
                {
                    if (_selectedDevice == null)
                    {
                        _selectedDevice = med;
                        accDescBtn.BackgroundColor = Colors.DarkBlue;
                    }
                    else if (med.ident.Equals(_selectedDevice.ident))
                    {
                        _selectedDevice = null;
                        accDescBtn.BackgroundColor = Colors.CornflowerBlue;
                    }
                };

                accDescBtn.GestureRecognizers.Add(btnGestture);            

                // The item grid has no underline and no tap recognizers; only the description
                // button above it reacts.
                Grid gridMessageViewAccItem = new Grid
                {
                    Margin = new Thickness(10, 5, 10, 5),
                    Padding = new Thickness(10, 5, 10, 5),
                    ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            },
                    BackgroundColor = Color.FromArgb("#1864AB")
                };

                // Ajouter les éléments dans la grille
                gridMessageViewAccItem.Add(imgAccViewbotAccess, 0, 0);
                gridMessageViewAccItem.Add(labelViewAccessoirbot, 1, 0);
                gridMessageViewAccItem.Add(rightSideArrowImageViewAccView, 2, 0);
                // Within each block, the button is placed above its grid.
                stack.Children.Add(accDescBtn);
                stack.Children.Add(gridMessageViewAccItem);

                accialois.Children.Add(stack);
            }

            #endregion
            #region Les buttons
            //GROUP d'option
            //UPDATE
            var btnUpdate = new Button
            {
                Text = "Mettre à jour",
                BackgroundColor = Colors.Blue,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };

            // Update first checks NetworkAccess.Internet. Without a connection it only shows a
            // warning, and the selection is not copied.
            var btnUpdategest = new TapGestureRecognizer();
            btnUpdategest.Tapped += (s, e) =>
            {
                if (NetworkAccess.Internet)// network Check
                {
                    // The copy is taken before the null check, so with nothing selected
                    // _selectedAccessory also becomes null.
                    _selectedAccessory = _selectedDevice;
                    if (_selectedDevice == null)
                        return;
                    var ident = _selectedDevice.ident;
                    var serial = _selectedDevice.serial;
                    var media = _selectedDevice.media;
                    var desc = _selectedDevice.desc;
                    // Opens the edit page with the accessory's own ident, serial, media and desc.
                    OpenSubMenu(ident, serial, media, desc);
                }
                else
                {
                    AlertService.DisplayWarning("Message", "Veuillez Activer Votre Connexion Svp");
                }
            };

            btnUpdate.GestureRecognizers.Add(btnUpdategest);
            
            //DELETE
            var btnDelete = new Button
            {
                Text = "Supprimer",
                BackgroundColor = Colors.Red,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };

            // Delete does not check the network, because DeleteCProcMedia chooses between the SDK
            // and the web channel itself.
            var btnDeletegest = new TapGestureRecognizer();
            btnDeletegest.Tapped += (s, e) =>
            {
                _selectedAccessory = _selectedDevice;
                if (_selectedDevice == null)
                {
                    // With nothing selected, only this warning appears and nothing is sent.
                    AlertService.DisplayWarning("Message", "Impossible de supprimer un element inexistant");
                    return;
                }
                deleteselectedAccessory();
                void deleteselectedAccessory()
                {
                    // The confirmation dialog runs on the main thread. DisplayWarning is awaited
                    // here, and its boolean answer decides whether to delete; the dialog text is
                    // the accessory's desc.
                    MainThread.BeginInvokeOnMainThread(async () =>
                {
                    var ans = await AlertService.DisplayWarning("Message", _selectedAccessory.desc);
                    if (ans)
                    {
                        // The deletion is started on a background task and not awaited, so this
                        // handler does not refresh the list shown on screen.
                        Task.Factory.StartNew(() =>
                        {
                            // The copy's media value selects which deletion command
                            // DeleteCProcMedia sends.
                            DeleteCProcMedia(_selectedAccessory.ident, _selectedAccessory.serial, _selectedAccessory.media);
                        });
                    }
                    else
                    {
                        return;
                    }
                });
                }
            };

            btnDelete.GestureRecognizers.Add(btnDeletegest);
            
            //ADD
            var btnAdd = new Button
            {
                Text = "Ajouter",
                BackgroundColor = Colors.Green,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };

            // Add works from the parent device: ident and media come from _device, the serial
            // argument also receives _device.ident, and desc stays null.
            var btnAddgest = new TapGestureRecognizer();
            btnAddgest.Tapped += (s, e) =>
            {
                string ident = _device.ident; string serial = _device.ident; string media = _device.media;
                OpenSubMenu(ident, serial, media);
            };

            btnAdd.GestureRecognizers.Add(btnAddgest);

            // Button bar: three equal Star columns for Update, Delete and Add, on a transparent
            // background (alpha 0).
            var btnDesgroup = new ResizeGridBuilder()
                .AddDefinition(new ColumnDefinition(new GridLength(1, GridUnitType.Star)))
                .AddDefinition(new ColumnDefinition(new GridLength(1, GridUnitType.Star)))
                .AddDefinition(new ColumnDefinition(new GridLength(1, GridUnitType.Star)))
                .SetMargin(new Thickness(0,2,0,2))
                .SetGridColor(Color.FromRgba(255,255,255,0))
                .Build(true);
            btnDesgroup.SethorizontalOption(LayoutOptions.FillAndExpand);
            btnDesgroup.Add(btnUpdate, 0, 0);
            btnDesgroup.Add(btnDelete, 1, 0); btnDesgroup.Add(btnAdd, 2, 0);

            // A single Star column wraps the accessory stack, with small side margins.
            var aciDesgroup = new ResizeGridBuilder()
                .AddDefinition(new ColumnDefinition(new GridLength(1, GridUnitType.Star)))
                .SetMargin(new Thickness(5,2,5,2))
                .SetGridColor(Color.FromRgba(255, 255, 255, 0))
                .Build(true);
            aciDesgroup.Add(accialois, 0, 0);
            #endregion
            // The list is added above the button bar.
            svContener.Add(aciDesgroup);
            svContener.Add(btnDesgroup);
        }
        else
        {
            // With no accessories, only this add button is shown.
            var btnAdd = new Button
            {
                Text = "Ajouter un accessoire",
                BackgroundColor = Colors.Green,
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var btnAddgest = new TapGestureRecognizer();
            btnAddgest.Tapped += (s, e) =>
            {
                // Same arguments as the Add button of the non-empty list.
                string ident = _device.ident; string serial = _device.ident; string media = _device.media;
                OpenSubMenu(ident, serial, media);
            };

            btnAdd.GestureRecognizers.Add(btnAddgest);

            var btnDesgroup = new ResizeGridBuilder()
                .AddDefinition(new ColumnDefinition(new GridLength(1, GridUnitType.Star)))
                .AddDefinition(new ColumnDefinition(new GridLength(1, GridUnitType.Star)))
                .AddDefinition(new ColumnDefinition(new GridLength(1, GridUnitType.Star)))
                .SetMargin(new Thickness(15))
                .SetGridColor(Color.FromRgba(255, 255, 255, 0))
                .Build(true);
            // The button goes in the third of three equal columns and the grid is aligned to the
            // end, so it sits on the right.
            btnDesgroup.Add(btnAdd, 2, 0); btnDesgroup.HorizontalOptions = LayoutOptions.EndAndExpand;

            svContener.Add(btnDesgroup);
        }

        // Navigates to pagAccessoire with this tab, the current LstAccessoires object and _device.
        // The navigation is not awaited.
        void OpenMessageAccessoire()
        {
            var media = LstAccessoires;
            NavigationController.NavigateTo(nameof(pagAccessoire), new Dictionary<string, object>
        {
            { "viewAct", this },
            {"media",media},
            { "myDevice", _device }
        });
        }
    }

    /// <summary>
    /// Opens UCcreateMediaView to create or edit an accessory, and does nothing when _device is
    /// null. The update path passes the accessory's own values and desc; the add path passes the
    /// parent device's values with desc null.
    /// </summary>
    private async void OpenSubMenu(string ident, string serial, string media, String desc = null)
    {
        #region OpenSubmenu
        if (_device != null)
        {
            // The keys must match those the page reads, including the spelling myDivice; desc may
            // be null.
            await NavigationController.NavigateTo(nameof(UCcreateMediaView), new Dictionary<string, object>
            {
                {"viewAct", this},
                { "myDivice", _device },
                { "ident", ident },
                { "serial", serial },
                { "media", media },
                { "desc", desc }
            });
        }
        #endregion
    }

    /// <summary>
    /// Sends the deletion for one accessory or partition, chosen by the media value. A media value
    /// matching no case is skipped and nothing is sent. The work is scheduled on a task and the
    /// method returns at once.
    /// </summary>
    private void DeleteCProcMedia(string ident, string serial, string media)
    {
        #region Deletion Partitions / Accessoires
        Task.Factory.StartNew(() =>
        {
            // Each case uses the same rule: the SDK call when the SDK reports it is both connected
            // and logged in, otherwise a WS_CPROC command through CanalMivera.
            switch (media)
            {
                case MiveraConst.MEDIA_FOB_PARTITION:
                    // The SDK call runs on yet another task, so a failure there does not reach
                    // this method.
                    if (SdkDevMiveRa.IsConnected() && SdkDevMiveRa.IsLogged())
                    {
                        Task.Factory.StartNew(() => { SdkDevMiveRa.CProcDeviceDelPartition(ident, serial); });
                    }
                    else
                    {
                        // Partition deletion sends only the ident as its parameter.
                        CanalMivera.WS_CPROC("DEVICE_DEL_PARTITION", ident);
                    }
                    break;
                case MiveraConst.MEDIA_FOB_IDENT:
                    if (SdkDevMiveRa.IsConnected() && SdkDevMiveRa.IsLogged())
                    {
                        Task.Factory.StartNew(() => { SdkDevMiveRa.CProcDeviceDelFobAccessoire(ident, serial); });
                    }
                    else
                    {
                        // The other kinds send "ident,serial"; for example, ident 12 and serial 34
                        // give "12,34".
                        CanalMivera.WS_CPROC("DEVICE_DEL_FOB_IDENT", ident + "," + serial);
                    }
                    break;
                case MiveraConst.MEDIA_CORD_IDENT:
                    if (SdkDevMiveRa.IsConnected() && SdkDevMiveRa.IsLogged())
                    {
                        Task.Factory.StartNew(() => { SdkDevMiveRa.CProcDeviceDelCordAccessoire(ident, serial); });
                    }
                    else
                    {
                        CanalMivera.WS_CPROC("DEVICE_DEL_CORD_IDENT", ident + "," + serial);
                    }
                    break;
                case MiveraConst.MEDIA_SMS_IDENT:
                    if (SdkDevMiveRa.IsConnected() && SdkDevMiveRa.IsLogged())
                    {
                        Task.Factory.StartNew(() => { SdkDevMiveRa.CProcDeviceDelSmsAccessoire(ident, serial); });
                    }
                    else
                    {
                        CanalMivera.WS_CPROC("DEVICE_DEL_SMS_IDENT", ident + "," + serial);
                    }
                    break;
                case MiveraConst.MEDIA_PROX_IDENT:
                    if (SdkDevMiveRa.IsConnected() && SdkDevMiveRa.IsLogged())
                    {
                        Task.Factory.StartNew(() => { SdkDevMiveRa.CProcDeviceDelProxAccessoire(ident, serial); });
                    }
                    else
                    {
                        CanalMivera.WS_CPROC("DEVICE_DEL_PROX_IDENT", ident + "," + serial);
                    }
                    break;
                case MiveraConst.MEDIA_KEYBUS_MOD:
                    if (SdkDevMiveRa.IsConnected() && SdkDevMiveRa.IsLogged())
                    {
                        Task.Factory.StartNew(() => { SdkDevMiveRa.CProcDeviceDelKeyBusModAccessoire(ident, serial); });
                    }
                    else
                    {
                        CanalMivera.WS_CPROC("DEVICE_DEL_KEYBUS_MOD", ident + "," + serial);
                    }
                    break;
                case MiveraConst.MEDIA_FTGSMOTEL_MOD:
                    if (SdkDevMiveRa.IsConnected() && SdkDevMiveRa.IsLogged())
                    {
                        Task.Factory.StartNew(() => { SdkDevMiveRa.CProcDeviceDelFtgMotelAccesoire(ident, serial); });
                    }
                    else
                    {
                        CanalMivera.WS_CPROC("DEVICE_DEL_FTG_MOTEL", ident + "," + serial);
                    }
                    break;
            }
        });
        #endregion
    }

    /// <summary>
    /// Opens PartitionFragment for the bound device with a new, empty PartitionsKeys. If
    /// BindingContext is not an Idevice, nothing happens.
    /// </summary>
    private void GestionPartitons()
    {
        if (BindingContext is Idevice idv)
        {
            var item = new PriceData.PartitionsKeys();

            // Resolves NavigationController from the app's MAUI service provider instead of from a
            // constructor field.
            var launcher = App.Current.Handler.MauiContext.Services.GetService<NavigationController>();
            // The navigation result is not awaited; the fragment receives the keys object and the
            // device under partition and device.
            launcher.NavigateTo(nameof(PartitionFragment), new()
        {
            { "partition", item },
            { "device", idv }
        });
        }
    }
    #endregion
}
