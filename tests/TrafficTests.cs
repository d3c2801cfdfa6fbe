/*
 * Checks the traffic car's AI and the police: how a chase starts, follows and ends, how police
 * cars register and stop cars they hit, how a bust is handled, and the map markers for tracked
 * cars. Markers lists the positions of a parent's direct children, PoliceMarkers by default. Chase
 * raises two alerts because the first one only warns.
 */
using System.Linq;
using GoToTown;
using Map;
using UnityEngine;
using Xunit;

public class TrafficTests : SceneTest
{
    static Vector3[] Markers(Transform parent = null)
    {
        parent = parent ?? Find("PoliceMarkers").transform;
        // Scans every Transform in the scene, so markers are counted by parent, not by name.
        return Object.FindObjectsOfType<Transform>().Where(t => t.parent == parent).Select(t => t.position).ToArray();
    }

    static void Chase()
    {
        PoliceStation.instance.AlertAllPoliceCars();
        PoliceStation.instance.AlertAllPoliceCars();
    }

    [Fact]
    public void TrafficAIDrivesTheTrafficCar()
    {
        Run(1);
        Assert.True(Find("TrafficCar").transform.position.z > 11);
        Assert.Equal(1, Get<EVP.VehicleController>("TrafficCar").throttleInput);
    }

    [Fact]
    public void TSCarControlSendsSignedSpeedAndNothingUpsideDownOrDetached()
    {
        var car = Find("TrafficCar");
        var vc = car.GetComponent<EVP.VehicleController>();
        // Moving backwards at 5, the car still gets full throttle and no brake. Upside down, a
        // hand-set throttle of 0.5 stays as it is, and the same holds after TSCarControl is
        // disabled.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -5);
        Run(0.05f);
        Assert.Equal(1, vc.throttleInput);
        Assert.Equal(0, vc.brakeInput);

        car.transform.eulerAngles = new Vector3(180, 0, 0);
        vc.throttleInput = 0.5f;
        Run(0.1f);
        Assert.Equal(0.5f, vc.throttleInput);

        car.transform.eulerAngles = Vector3.zero;
        car.GetComponent<TSCarControl>().enabled = false;
        Run(0.1f);
        Assert.Equal(0.5f, vc.throttleInput);
    }

    [Fact]
    public void SecondCarTheftMakesThePoliceChaseUntilDisabled()
    {
        var hud = Get<HUDMenuEventListner>("HUD");
        var police = Find("PoliceCar");
        // The first entry and the seat toggle raise no chase, but the second entry does. Within a
        // second the police close in by more than a unit, with the light, busting and
        // HitTrafficCar on and traffic driving off. One marker shows at height 520 over the police
        // car.
        hud.EnableEnterTrafficCarButton(Get<EnterTrafficCar>("TrafficCar"));
        Run(2);
        hud.ToggleSitButton();
        Run(3);
        hud.EnableEnterTrafficCarButton(Get<EnterTrafficCar>("TrafficCar"));
        float distance = Vector3.Distance(police.transform.position, Find("Player").transform.position);
        Run(1);
        Assert.True(Vector3.Distance(police.transform.position, Find("Player").transform.position) < distance - 1);
        Assert.True(Find("PoliceLight").activeSelf);
        Assert.True(police.GetComponent<PoliceBustingBehavior>().enabled);
        Assert.False(police.GetComponent<TSCarControl>().enabled || police.GetComponent<TSNavigation>().enabled || police.GetComponent<TSTrafficAI>().enabled);
        Assert.NotNull(police.GetComponent<HitTrafficCar>());
        var p = police.transform.position;
        Assert.Equal(new[] { new Vector3(p.x, 520, p.z) }, Markers());

        // Disabling PoliceCar undoes it all on the next frame: traffic control is back, following
        // is off, the light is hidden, HitTrafficCar is removed and the marker is gone.
        police.GetComponent<PoliceCar>().enabled = false;
        Engine.Frame();
        Assert.True(police.GetComponent<TSCarControl>().enabled && police.GetComponent<TSTrafficAI>().enabled);
        Assert.False(police.GetComponent<VehicleFollowInput>().enabled);
        Assert.False(Find("PoliceLight").activeSelf);
        Assert.Null(police.GetComponent<HitTrafficCar>());
        Assert.Empty(Markers());
    }

    [Fact]
    public void PoliceCarStartedBeforeTheStationRegistersWhenItAppears()
    {
        var station = Get<PoliceStation>("PoliceStation");
        // The late car starts while the station is disabled. Enabling the station 0.5 s later
        // still registers it, since the chase adds HitTrafficCar to it.
        station.enabled = false;
        var car = new GameObject("LatePolice");
        car.AddComponent<Rigidbody>();
        car.AddComponent<VehicleControl>();
        car.AddComponent<PoliceCar>();
        Run(0.5f);
        station.enabled = true;
        Run(0.2f);
        Chase();
        Assert.NotNull(car.GetComponent<HitTrafficCar>());
    }

    [Fact]
    public void ChasingPoliceCarStopsTheTrafficCarItHits()
    {
        Chase();
        var traffic = Find("TrafficCar");
        // A car tagged as the player's vehicle is not stopped on contact. Moved away and retagged
        // as traffic, it is stopped: AI off, throttle 0, brake and handbrake 1.
        traffic.tag = Constants.tagPlayerVehicle;
        traffic.transform.position = Find("PoliceCar").transform.position;
        Run(0.1f);
        Assert.True(traffic.GetComponent<TSTrafficAI>().enabled);

        traffic.transform.position = new Vector3(50, 0, 50);
        Run(0.1f);
        traffic.tag = Constants.tagTrafficVehicle;
        traffic.transform.position = Find("PoliceCar").transform.position;
        Run(0.1f);
        var vc = traffic.GetComponent<EVP.VehicleController>();
        Assert.False(traffic.GetComponent<TSTrafficAI>().enabled);
        Assert.Equal(new[] { 0f, 1, 1 }, new[] { vc.throttleInput, vc.brakeInput, vc.handbrakeInput });
    }

    [Fact]
    public void PoliceReachingThePlayerBustsHimOnce()
    {
        Chase();
        // With a task running, five seconds of chase end in BUSTED, clear the task and return to
        // the main scene. A second PlayerBusted call changes no scene.
        Constants.isTaskAssigned = true;
        Constants.currentTask = TaskName.PedestrianToLunch;
        GTTSceneManager.instance.currentScene = SceneName.none;
        Run(5);
        Assert.Equal(GameManager.GameState.BUSTED, GameManager.Instance.GetCurrentGameState());
        Assert.False(Constants.isTaskAssigned);
        Assert.Equal(TaskName.none, Constants.currentTask);
        Assert.Equal(SceneName.main, GTTSceneManager.instance.currentScene);

        GTTSceneManager.instance.currentScene = SceneName.none;
        PoliceStation.instance.PlayerBusted();
        Assert.Equal(SceneName.none, GTTSceneManager.instance.currentScene);
    }

    [Fact]
    public void MarkersShowUpToTenTrackedCarsOnceEach()
    {
        var markers = Get<MapBusStopIndicator>("PoliceMarkers");
        var car = Find("TrafficCar").transform;
        // Adding the same car twice gives one marker at its x and z, at height 520. Ten more cars
        // make eleven tracked but only 10 markers, and removing all eleven clears them.
        markers.AddPoliceVehicleIndicator(car);
        markers.AddPoliceVehicleIndicator(car);
        Engine.Frame();
        Assert.Equal(new[] { new Vector3(car.position.x, 520, car.position.z) }, Markers());

        var others = Enumerable.Range(0, 10).Select(i => new GameObject().transform).ToList();
        others.ForEach(markers.AddPoliceVehicleIndicator);
        Engine.Frame();
        Assert.Equal(10, Markers().Length);
        others.ForEach(markers.RemovePoliceVehicleIndicator);
        markers.RemovePoliceVehicleIndicator(car);
        Engine.Frame();
        Assert.Empty(Markers());

        // Once a new indicator exists, MapBusStopIndicator.instance puts markers under that new
        // object's transform.
        var early = new GameObject("EarlyMarkers").AddComponent<MapBusStopIndicator>();
        early.indicatorPrefab = new GameObject();
        MapBusStopIndicator.instance.AddPoliceVehicleIndicator(car);
        Engine.Frame();
        Assert.Contains(new Vector3(car.position.x, 520, car.position.z), Markers(early.transform));
    }
}
