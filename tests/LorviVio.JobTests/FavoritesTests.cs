/*
 * Drives the app through a session's taps and waits on the favourites tab, then checks the screen
 * text it returns. It covers favourites from two devices showing their own statuses, a latching
 * action changing its status when tapped, removal by deselecting, and reordering by drag. Every
 * test builds its phone with WithFrontGate and adds favourites through Favourite, both imported
 * statically from NotificationsWidgetCarTests. Any edit to the server's state file has to come
 * before phone.Start.
 */
using static LorviVio.JobTests.NotificationsWidgetCarTests;

namespace LorviVio.JobTests;

public class FavoritesTests
{
    [Fact]
    public void The_favourites_tab_shows_the_favourite_statuses_and_actions_and_fires_the_one_tapped()
    {
        using var phone = WithFrontGate();
        // A second Ultra device, the Back gate, whose gate is open.
        var path = Path.Combine(phone.Dir, "server", "state.json");
        var state = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(path))!;
        var backGate = state["GsmDevices"]![0]!.DeepClone();
        (backGate["DeviceId"], backGate["Name"], backGate["Ios"]![1]!["State"]) = (4712, "Back gate", 1);
        state["GsmDevices"]!.AsArray().Add(backGate);
        // The file is written before Start so that the app reads both devices on its first start.
        File.WriteAllText(path, state.ToJsonString());
        using var app = phone.Start();
        var screen = Favourite(app, "Gate status", "Light");
        // Each device's statuses are polled on their own: the Front gate's still show once the Back gate's are added.
        screen = app.TapOn(app.TapOn(app.TapOn(screen, "Add favorite"), "Back gate", last: false), "Gate status");
        // Waiting for Open, Closed and Off in turn lets both devices' polled statuses and the
        // light's status arrive before the asserts.
        screen = app.WaitFor(app.WaitFor(app.WaitFor(app.TapOn(screen, "Done"), "Open"), "Closed"), "Off");
        // Each pattern ties a status image and label to its own device's label, so swapped
        // statuses would fail.
        Assert.Matches(@"Label: Front gate\s+\[\d+\] Label: Gate status\s+\[\d+\] Image: File: dx_status_closed.png\s+\[\d+\] Label: Closed", screen);
        Assert.Matches(@"Label: Back gate\s+\[\d+\] Label: Gate status\s+\[\d+\] Image: File: dx_status_open.png\s+\[\d+\] Label: Open", screen);
        Assert.Matches(@"Label: Light\s+\[\d+\] Image: [^\n]*\s+\[\d+\] Label: Off", screen);
        // The light is latching: sent from its favourite (its frame shows Done a moment), the device's status turns it on.
        screen = app.WaitFor(app.TapOn(screen, "Light"), "On");
        Assert.Matches(@"Label: Light\s+\[\d+\] [^\n]*\s+\[\d+\] Label: On", screen);
    }

    [Fact]
    public void Favourites_are_added_for_the_device_chosen_and_removed_by_deselecting_them_in_the_list_of_all()
    {
        using var phone = WithFrontGate();
        using var app = phone.Start();
        var screen = Favourite(app, "Gate", "Light");
        // The tab lists Light above Gate, which is the order the reorder test later reverses by
        // dragging.
        Assert.Matches(@"Label: Light[\s\S]*Label: Gate\n", screen);
        screen = app.TapOn(app.TapOn(screen, "MoreVert"), "Remove");
        Assert.Contains("Label: Unselected actions will be removed from favorites", screen);
        app.TapOn(app.TapOn(screen, "Light"), "Done");
        // The screen from the Done tap is not used; the one-second wait returns the tab after the
        // removal.
        screen = app.Send("wait 1");
        Assert.Contains("Label: Gate\n", screen);
        Assert.DoesNotContain("Label: Light\n", screen);
    }

    [Fact]
    public void Dragging_a_favourite_on_the_reorder_page_changes_the_tabs_order()
    {
        using var phone = WithFrontGate();
        using var app = phone.Start();
        var screen = app.TapOn(app.TapOn(Favourite(app, "Gate", "Light"), "MoreVert"), "Reorder");
        Assert.Contains("=== Reorder favorites ===", screen);
        // Phone.Number reads each label's node number from the reorder page, so Gate is dragged
        // onto Light's place.
        app.Send($"drag {Phone.Number(screen, "Gate")} {Phone.Number(screen, "Light")}");
        app.Send("back");
        Assert.Matches(@"Label: Gate\n[\s\S]*Label: Light\n", app.Send("wait 1"));
    }
}
