/*
 * View model for a map page where the user picks a point and a radius for a geo action and returns
 * them to the previous page. Initialize builds the Map on a background task and then does one of
 * two things: it shows an area passed in under "SearchOnMapNavigationModel", or it centres on the
 * current position and loads the user's country. Map taps set _pinLocation, and DrawGeoAction
 * redraws the pin and circle; changing the radius redraws the circle too. Typed text restarts a
 * 700 ms timer whose callback geocodes the text into suggestions, and SetGeoActionLocationCommand
 * sends the pin and radius back through GoBackAsync.
 */
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Maps;
using LorviVio.Attributes;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.GeoFences;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using LorviVio.Utilities;
using Prism.AppModel;
using Prism.Navigation;
using Shiny;
using Shiny.Locations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using EnumsNET;
using Prism.Commands;
using Prism.Mvvm;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using Map = Microsoft.Maui.Controls.Maps.Map;
using Distance = Microsoft.Maui.Maps.Distance;

namespace LorviVio.ViewModels.GeoActions;

internal class SearchOnMapPageViewModel : BindableBase, IInitialize, IPageLifecycleAware, INavigationAware
{
    private readonly ITaskManager _taskManager;
    private readonly IGeoActionService _geoActionService;
    private readonly INavigationService _navigationService;
    private readonly IDatabaseService _databaseService;
    private readonly ICustomToastService _toastService;

    /// <summary>
    /// Fields marked PrismProperty back the bindable properties declared at the end of the class,
    /// which raise change notification through SetProperty.
    /// </summary>
    [PrismProperty] private bool _isInitializing;
    [PrismProperty] private Map _geoActionMap;
    /// <summary>
    /// Set while a map click is being handled, so a click that arrives during that time is dropped.
    /// </summary>
    private bool _tapLock;
    /// <summary>
    /// Stays null until a map tap or an incoming navigation model sets it; while it is null, the
    /// radius setter draws nothing and SetGeoActionLocationCommandHandler goes back without
    /// parameters.
    /// </summary>
    private Location _pinLocation;
    /// <summary>
    /// Country name appended to geocoding queries; it is assigned only on the Initialize path where
    /// no navigation model was passed.
    /// </summary>
    private string _userCountry;
    [PrismProperty] private string _addressEntry;
    [PrismProperty] private double _latitude;
    [PrismProperty] private double _longitude;
    [PrismProperty] private ObservableCollection<MapSearchSuggestionModel> _searchSuggestions;
    private TimerWithCancellation _performSearchTimer;
    /// <summary>
    /// Starts at 150 in the constructor and is replaced by the incoming model's radius when one is
    /// passed.
    /// </summary>
    private int _geoActionRadiusMeters;

    public SearchOnMapPageViewModel(ITaskManager taskManager, IGeoActionService geoActionService, INavigationService navigationService, IDatabaseService databaseService, ICustomToastService toastService)
    {
        _taskManager = taskManager;
        _geoActionService = geoActionService;
        _navigationService = navigationService;
        _databaseService = databaseService;
        _toastService = toastService;

        // Stays true until the map has been moved, either to the passed-in area or to the current
        // position.
        IsInitializing = true;
        _geoActionRadiusMeters = 150;
        SetGeoActionLocationCommandTapLock = new TapLock();
    }
    
    public void Initialize(INavigationParameters parameters)
    {
        // SearchTextChangedCommandHandler stops and starts this timer on each text change, so the
        // callback is meant to run once the text has been unchanged for 700 ms.
        _performSearchTimer = new TimerWithCancellation
        (
            TimeSpan.FromMilliseconds(700),
            PerformSearchTimerCallback,
            false
        );

        // Runs off the calling thread; changes to bound properties and to the map are sent through
        // InvokeOnMainThread.
        Task.Run(async () =>
        { 
            GeoActionMap = new Map { IsShowingUser = true };
            GeoActionMap.MapClicked += GeoActionMapOnMapClicked;

            // An existing area was passed in: draw it and return, which skips both the
            // current-position lookup and the country lookup below.
            if (parameters.ContainsKey("SearchOnMapNavigationModel"))
            {
                var searchOnMapNavigationModel = (SearchOnMapNavigationModel)parameters["SearchOnMapNavigationModel"];
                SetupAndMoveToGeoAction(searchOnMapNavigationModel);
                return;
            }
            
            var currentPosition = await _geoActionService.GetCurrentPositionAsync();
            
            _taskManager.InvokeOnMainThread(() =>
            {
                IsInitializing = false;
                //Move to current location
                MoveMapToLocation(new Location(currentPosition.Latitude, currentPosition.Longitude));
            });

            var user = await _databaseService.GetRegisteredUserAsync();
            // Matches the registered user's code against the Description-based names from
            // GetCountryCodes; if nothing matches, or the list is empty, the enum member name of
            // ZA is used.
            _userCountry = GetCountryCodes().FirstOrDefault(c => c.CountryCode == user.CountryCode)?.CountryName ??
                           CountryCode.ZA.GetName();
        });
    }

    public void OnAppearing()
    {
    }

    public void OnDisappearing()
    {
    }

    /// <summary>
    /// _pinLocation is set before the main-thread block, so the radius setter can redraw there.
    /// Example: with a model radius of 300, the setter changes 150 to 300 and draws. The explicit
    /// DrawGeoAction then finds a pin at the same coordinates, keeps it and only replaces the
    /// circle.
    /// </summary>
    private void SetupAndMoveToGeoAction(SearchOnMapNavigationModel navigationModel)
    {
        var navigationModelPosition = navigationModel.Position;
        _pinLocation = new Location(navigationModelPosition.Latitude, navigationModelPosition.Longitude);
        
        _taskManager.InvokeOnMainThread(() =>
        {
            GeoActionRadiusMeters = navigationModel.RadiusMeters;
            IsInitializing = false;
            
            //Draw circle
            DrawGeoAction(_pinLocation, GeoActionRadiusMeters);
        
            //Move to location of preset GeoAction
            MoveMapToLocation(_pinLocation);
        });
    }

    /// <summary>
    /// The setter redraws only when the value actually changes. Example: 150 to 200 with a pin set
    /// replaces the circle with a 200 m one; with no pin set, only the value is stored.
    /// </summary>
    public int GeoActionRadiusMeters
    {
        get => _geoActionRadiusMeters;

        set
        {
            if (_geoActionRadiusMeters != value)
            {
                SetProperty(ref _geoActionRadiusMeters, value);
                // Warning: if page opened without having a current position
                // entering values in the entry will crash the app due to empty _pinLocation
                if (_pinLocation == null)
                    return;

                DrawGeoAction(_pinLocation, value);
            }
        }
    }

    /// <summary>
    /// Called through SetGeoActionLocationCommandHandlerTapLock, never directly by the command.
    /// </summary>
    [PrismTapLockCommand]
    private void SetGeoActionLocationCommandHandler()
    {
        if (_pinLocation == null)
        {
            _navigationService.GoBackAsync();
            return;
        }

        // Uses the same key that Initialize reads, so the previous page can open this page again
        // on the chosen area.
        var navigationParameters = new NavigationParameters
        {
            {
                "SearchOnMapNavigationModel",
                new SearchOnMapNavigationModel
                {
                    Position = new Position(_pinLocation.Latitude, _pinLocation.Longitude),
                    RadiusMeters = GeoActionRadiusMeters
                }
            }
        };
        _navigationService.GoBackAsync(navigationParameters);
    }

    /// <summary>
    /// Stores the tapped point as the new centre and redraws; any exception is written to the
    /// console instead of escaping the map event, and the finally block always releases _tapLock.
    /// </summary>
    private void GeoActionMapOnMapClicked(object sender, MapClickedEventArgs mapClickedEventArgs)
    {
        if (_tapLock) return;
        _tapLock = true;
        try
        {
            _pinLocation = mapClickedEventArgs.Location;
            DrawGeoAction(mapClickedEventArgs.Location, GeoActionRadiusMeters);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
        finally
        {
            _tapLock = false;
        }
    }

    /// <summary>
    /// Keeps one pin and one circle on the map. The first pin is replaced only when its coordinates
    /// differ from centerLocation, while every map element is removed and a new circle is added.
    /// Example: tapping the same point twice keeps the pin and redraws only the circle.
    /// </summary>
    private void DrawGeoAction(Location centerLocation, double radiusMeters)
    {
        var placePin = true;

        var existingPin = GeoActionMap.Pins.FirstOrDefault();
        if (existingPin != null)
        {
            if (existingPin.Location.Latitude == centerLocation.Latitude && existingPin.Location.Longitude == centerLocation.Longitude)
            {
                placePin = false;
            }
        } 

        if (existingPin != null && placePin)
        {
            GeoActionMap.Pins.Remove(existingPin);
        }

        // Iterates over a copy, because removing items from the live collection while enumerating
        // it would throw.
        foreach (var mapElement in GeoActionMap.MapElements.ToList())
        {
            GeoActionMap.MapElements.Remove(mapElement);
        }
        
        if (placePin)
        {
            var pin = new Pin
            {
                Label = LanguageResource.GeoAction,
                Type = PinType.Generic,
                Location = centerLocation
            };
            GeoActionMap.Pins.Add(pin);
        }

        // Distance is built from meters; both colours have alpha 0x88, so the circle is drawn
        // semi-transparent.
        var circle = new Circle()
        {
            Center = centerLocation,
            Radius = new Distance(radiusMeters),
            StrokeColor = Color.FromArgb("#88FF0000"),
            StrokeWidth = 16,
            FillColor = Color.FromArgb("#88FFC0CB"),
        };
        GeoActionMap.MapElements.Add(circle);
    }

    /// <summary>
    /// Always frames a 500 m radius around the location, dispatched to the main thread.
    /// </summary>
    private void MoveMapToLocation(Location location)
    {
        _taskManager.InvokeOnMainThread(() =>
        {
            GeoActionMap.MoveToRegion(MapSpan.FromCenterAndRadius(location, Distance.FromMeters(500)));
        });
    }

    [PrismCommand]
    private void SearchAddressCommandHandler()
    {
        SearchAddress();
    }

    /// <summary>
    /// With inputLocation set, geocoding is skipped. Otherwise the query is AddressEntry plus ", "
    /// and _userCountry when that is not empty; for example "Main Street" and "X" give "Main
    /// Street, X". A geocoding exception or an empty result shows a toast and leaves the map
    /// unchanged.
    /// </summary>
    private async void SearchAddress(Location inputLocation = null)
    {
        Location location;

        if (inputLocation != null)
        {
            location = inputLocation;
        }
        else
        {
            IEnumerable<Location> locations;
            try
            {
                locations = await Geocoding.GetLocationsAsync($"{AddressEntry}{(_userCountry.IsEmpty() ? "" : $", {_userCountry}")}");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                _toastService.Long($"{LanguageResource.No}");
                return;
            }
            location = locations.FirstOrDefault();
            
            if (location == null)
            {
                _toastService.Long($"{LanguageResource.No}");
                return;
            }
        }

        var position = new Location(location.Latitude, location.Longitude);

        // Only the view moves and Latitude/Longitude update; the pin and circle stay where they
        // were.
        GeoActionMap.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMeters(500)));

        Latitude = location.Latitude;
        Longitude = location.Longitude;
    }

    [PrismCommand]
    private void SearchSuggestionOnTappedCommandHandler(Location location)
    {
        // (0, 0) is the location of the "no results" placeholder, so tapping it only clears the
        // list; every tap clears the suggestions.
        if (location.Latitude != 0 || location.Longitude != 0)
        {
            SearchAddress(location);
        }
        SearchSuggestions = new ObservableCollection<MapSearchSuggestionModel>();
    }

    /// <summary>
    /// Builds one CountryModel per CountryCode member, using the Description text as the name and
    /// ExtendedDescription as the phone code, with "Unknown" when either is missing; any exception
    /// returns an empty list.
    /// </summary>
    private List<CountryModel> GetCountryCodes()
    {
        try
        {
            return Enum.GetValues(typeof(CountryCode))
                .Cast<CountryCode>()
                .Select(countryCodeEnum => new
                    { countryCodeEnum, countryName = countryCodeEnum.AsString(EnumFormat.Description) })
                .Select(c => new { c, enumAttributes = c.countryCodeEnum.GetAttributes() })
                .Select(a => new { a, extendedDescriptionAttribute = a.enumAttributes?.Get<ExtendedDescription>() })
                .Select(t => new CountryModel
                {
                    CountryName = t.a.c.countryName ?? "Unknown",
                    CountryCode = t.a.c.countryCodeEnum,
                    PhoneCode = t.extendedDescriptionAttribute?.Description ?? "Unknown"
                })
                .ToList();
        }
        catch (Exception)
        {
            return [];
        }
    }

    private void PerformSearchTimerCallback()
    {
        // With fewer than 3 characters the list is cleared, unless it already exists and is empty.
        // When AddressEntry is null, the lifted comparison is false and the search runs.
        if (AddressEntry?.Length < 3)
        {
            if (SearchSuggestions?.Count == 0)
                return;

            SearchSuggestions = new ObservableCollection<MapSearchSuggestionModel>();
            return;
        }
        
        // Geocodes the text, keeps up to 5 locations and reverse-geocodes each into up to 5
        // addresses, so there are at most 25 suggestions. Each suggestion carries the geocoded
        // location, not a location of its own.
        Task.Run(async () =>
        {
            var locations = (await Geocoding.GetLocationsAsync($"{AddressEntry}{(_userCountry.IsEmpty() ? "" : $", {_userCountry}")}")).Take(5);
            var addressSuggestions = new List<MapSearchSuggestionModel>();
            foreach (var position in locations)
            {
                var positionSuggestions = (await _geoActionService
                    .GetListOfAddressesFromPositionAsync(new Position(position.Latitude, position.Longitude)))
                    .Take(5);

                addressSuggestions.AddRange(positionSuggestions
                    .Select(address => new MapSearchSuggestionModel
                    {
                        Address = address.ToString(),
                        Location = new Location(position.Latitude, position.Longitude),
                    })
                );
            }

            // The placeholder uses (0, 0), which SearchSuggestionOnTappedCommandHandler treats as
            // "do not search".
            if (addressSuggestions.Count == 0)
            {
                addressSuggestions.Add(new MapSearchSuggestionModel
                {
                    Address = LanguageResource.NoResultsFound,
                    Location = new Location(0,0),
                });
            }
            
            _ = Task.Run(async () => SearchSuggestions = new ObservableCollection<MapSearchSuggestionModel>(addressSuggestions));
        });
    }

    [PrismCommand]
    private void SearchTextChangedCommandHandler()
    {
        // Restarting on every change keeps pushing the callback back while the user types.
        _performSearchTimer.Stop();
        _performSearchTimer.Start();
    }
    
    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }
    
    public void OnNavigatedTo(INavigationParameters parameters)
    {
    }

    private TapLock _setGeoActionLocationCommandTapLock;

    private bool _isPageTapLocked;
    /// <summary>
    /// _isPageTapLocked drops taps while an earlier dispatch is still pending; the finally block
    /// clears it even if the handler throws.
    /// </summary>
    private void SetGeoActionLocationCommandHandlerTapLock()
    {
        if (_isPageTapLocked) return;
        _isPageTapLocked = true;

        Microsoft.Maui.Controls.Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await SetGeoActionLocationCommandTapLock.RunAsync(async () =>
                {
                    SetGeoActionLocationCommandHandler();
                });
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }

    /// <summary>
    /// Commands are created lazily on first access and reused afterwards.
    /// </summary>
    public DelegateCommand SearchAddressCommand => _SearchAddressCommand ?? (_SearchAddressCommand = new DelegateCommand(SearchAddressCommandHandler));
    DelegateCommand _SearchAddressCommand;
    public DelegateCommand<Location> SearchSuggestionOnTappedCommand => _SearchSuggestionOnTappedCommand ?? (_SearchSuggestionOnTappedCommand = new DelegateCommand<Location>(SearchSuggestionOnTappedCommandHandler));
    DelegateCommand<Location> _SearchSuggestionOnTappedCommand;
    public DelegateCommand SearchTextChangedCommand => _SearchTextChangedCommand ?? (_SearchTextChangedCommand = new DelegateCommand(SearchTextChangedCommandHandler));
    DelegateCommand _SearchTextChangedCommand;
    public bool IsInitializing
    {
        get => _isInitializing;
        set => SetProperty(ref _isInitializing, value);
    }

    public Map GeoActionMap
    {
        get => _geoActionMap;
        set => SetProperty(ref _geoActionMap, value);
    }

    public string AddressEntry
    {
        get => _addressEntry;
        set => SetProperty(ref _addressEntry, value);
    }

    public double Latitude
    {
        get => _latitude;
        set => SetProperty(ref _latitude, value);
    }

    public double Longitude
    {
        get => _longitude;
        set => SetProperty(ref _longitude, value);
    }

    public ObservableCollection<MapSearchSuggestionModel> SearchSuggestions
    {
        get => _searchSuggestions;
        set => SetProperty(ref _searchSuggestions, value);
    }
    

    public TapLock SetGeoActionLocationCommandTapLock
    {
        get => _setGeoActionLocationCommandTapLock;
        set => SetProperty(ref _setGeoActionLocationCommandTapLock, value);
    }
    public DelegateCommand SetGeoActionLocationCommand => _setGeoActionLocationCommand ?? (_setGeoActionLocationCommand = new DelegateCommand(SetGeoActionLocationCommandHandlerTapLock));
    DelegateCommand _setGeoActionLocationCommand;
}
