/*
 * Checks the minimap: the player marker, the pooled route arrows laid along a path, the junction
 * graph of MapSignal objects, and the gizmos they draw. At prints a transform's position and Euler
 * angles as text, with negative zeros folded into positive ones, so expected strings match
 * exactly. The last test sends the same calls to the example program as commands and reads what it
 * prints.
 */
using System;
using System.IO;
using Map;
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
    static string At(Transform t) { return (t.position + " " + t.eulerAngles).Replace("-0.00", "0.00"); }

    [Fact]
    public void PlayerMarkerFollowsAtItsHeightTurningOnlyAboutTheVertical()
    {
        var player = Find("Player").transform;
        // The marker copies x and z at height 500 and keeps the 90-degree yaw, dropping the
        // 30-degree pitch.
        player.position = new Vector3(3, 1, 4);
        player.rotation = Quaternion.Euler(30, 90, 0);
        Engine.Frame();
        Assert.Equal("(3.00, 500.00, 4.00) (0.00, 90.00, 0.00)", At(Find("PlayerIndicator").transform));
    }

    [Fact]
    public void RouteArrowsEveryNineUnitsFaceTheNextAndHide()
    {
        var route = Get<MapRouteMaker>("Route");
        Assert.Same(route, MapSignalManager.instance.mapRouteMaker);
        // The route owns a pool of 100 arrow clones, reused on every update.
        var a = route.routeMarkers;
        Assert.Equal(100, a.Length);
        Assert.Equal("Map_Arrow(Clone)", a[99].name);

        // The path runs 20 units east, then 20 south, with arrows every 9 units. Arrow 2 sits at
        // x=18 and faces arrow 3 at (20,-7), which is 164.05 degrees. Arrow 4 sits at z=-16 and
        // faces south. Arrow 5 would need 45 units of a 40-unit path, so it hides.
        route.UpdateRoute(new[] { Vector3.zero, new Vector3(20, 0, 0), new Vector3(20, 0, -20) });
        Assert.Equal("(0.00, 500.00, 0.00) (0.00, 90.00, 0.00)", At(a[0]));
        Assert.Equal("(18.00, 500.00, 0.00) (0.00, 164.05, 0.00)", At(a[2]));
        Assert.Equal("(20.00, 500.00, -16.00) (0.00, 180.00, 0.00)", At(a[4]));
        Assert.True(a[4].gameObject.activeSelf);
        Assert.False(a[5].gameObject.activeSelf);

        // A 10-unit route uses arrows 0 and 1 only; arrows left over from the longer route hide
        // again.
        route.UpdateRoute(new[] { Vector3.zero, new Vector3(10, 0, 0) });
        Assert.True(a[1].gameObject.activeSelf);
        Assert.False(a[2].gameObject.activeSelf);

        route.HideMarkers();
        Assert.All(a, m => Assert.False(m.gameObject.activeSelf));
    }

    [Fact]
    public void OverlongRouteLogsAndASingleArrowHides()
    {
        var route = Get<MapRouteMaker>("Route");
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        // 1000 units need 112 arrows, at 0 to 999 in steps of 9, which is more than the pool of
        // 100. All 100 show, and an error with both counts goes to the console.
        route.UpdateRoute(new[] { Vector3.zero, new Vector3(1000, 0, 0) });
        Console.SetOut(console);
        Assert.Contains("Error: MapRouteMarker.CreateRoute() only printed 100 / 112", log.ToString());
        Assert.True(route.routeMarkers[99].gameObject.activeSelf);

        // A 5-unit route holds only one arrow, and that single arrow is hidden.
        route.UpdateRoute(new[] { Vector3.zero, new Vector3(5, 0, 0) });
        Assert.False(route.routeMarkers[0].gameObject.activeSelf);
    }

    [Fact]
    public void JunctionsRegisterBecomeTwoWayAndFindPathsAndRoads()
    {
        var manager = MapSignalManager.instance;
        var s1 = Get<MapSignal>("Signal (1)");
        var s4 = Get<MapSignal>("Signal (4)");
        Assert.Same(s4, manager.signals[4]);
        int[] path = { -1, -1, -1, -1 };
        // FindPath still fails at 1.4 s and succeeds at 1.6 s, filling the array with junctions 1
        // to 4. A three-slot array for 1 to 3 fails.
        Run(1.4f);
        Assert.False(s4.FindPath(1, 4, ref path));

        Run(0.2f);
        Assert.True(s4.FindPath(1, 4, ref path));
        Assert.Equal(new[] { 1, 2, 3, 4 }, path);
        path = new[] { -1, -1, -1 };
        Assert.False(s4.FindPath(1, 3, ref path));

        // For point (25,2) heading -x, the nearest road is 0.16 away and runs from Signal (2) to
        // Signal (1), recorded as previous and next. Heading +x records Signal (1) as previous.
        // Given 0.16 as the best so far, Signal (3) returns it unchanged and leaves the records
        // alone.
        float d = s1.GetDistanceFromRoads(new Vector2(25, 2), new Vector2(-1, 0), float.MaxValue);
        Assert.Equal(0.16f, d, 2);
        Assert.Same(Get<MapSignal>("Signal (2)"), manager.tempPrevMapSignal);
        Assert.Same(s1, manager.tempNextMapSignal);
        s1.GetDistanceFromRoads(new Vector2(25, 2), new Vector2(1, 0), float.MaxValue);
        Assert.Same(s1, manager.tempPrevMapSignal);
        Assert.Equal(d, Get<MapSignal>("Signal (3)").GetDistanceFromRoads(new Vector2(0, 48), Vector2.zero, d));
        Assert.Same(s1, manager.tempPrevMapSignal);
    }

    [Fact]
    public void SignalsDrawTheirSphereAndLinks()
    {
        // The signal at (50,0,0) draws a yellow sphere of radius 3 and a magenta line to the
        // origin.
        Assert.Contains("WireSphere (50.00, 0.00, 0.00) 3 RGBA(1.000, 0.920, 0.016, 1.000)", Gizmos.drawn);
        Assert.Contains("Line (0.00, 0.00, 0.00) (50.00, 0.00, 0.00) RGBA(1.000, 0.000, 1.000, 1.000)", Gizmos.drawn);
    }

    [Fact]
    public void RoutesAndJunctionsArePlayedFromTheExample()
    {
        // One command per line. The route gives five active arrows, one at x=9. The final pause
        // and GAMEPLAY clicks print the last two state lines.
        var shown = Play("click Route UpdateRoute (0,0,0);(20,0,0);(20,0,-20)\nshow \"Map_Arrow(Clone)\"\nframes 120\n"
            + "click \"Signal (4)\" FindPath 1 4 -1;-1;-1;-1\nclick \"Signal (1)\" GetDistanceFromRoads (25,2) (-1,0) 1000\n"
            + "click HUD onClickPauseButton\nclick GameManager ChangeState GAMEPLAY\n");
        Assert.Equal(5, shown.Split("Map_Arrow(Clone) active=True").Length - 1);
        Assert.Contains("pos=(9.00, 500.00, 0.00)", shown);
        Assert.Contains("Signal (4).FindPath = True oldPath=[1, 2, 3, 4]", shown);
        Assert.Contains("Signal (1).GetDistanceFromRoads = ", shown);
        Assert.EndsWith("GameState: PAUSED\nGameState: GAMEPLAY\n", shown);
    }
}
