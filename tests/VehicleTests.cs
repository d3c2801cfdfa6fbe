/*
 * Scene tests that drive a player, a car, a bike, a traffic car and the camera through the player
 * controller and HUD handlers, then check the resulting modes, parents, physics flags, tags,
 * cameras and buttons. The helper EnterCarAtItsDoor gives most tests their starting point by
 * seating the player in the car. The tests write static state such as Constants flags,
 * UserPrefs.currentEpisode and the ManagerOperations and PoliceStation instances, and they hold
 * keys and axes through Input. Each check follows a Run call with a duration in seconds.
 */
using GoToTown;
using UnityEngine;
using Xunit;

public class VehicleTests : SceneTest
{
    /// <summary>
    /// Both properties look their objects up by name on every access rather than caching them.
    /// </summary>
    PersonController player => Get<PersonController>("Player");
    HUDMenuEventListner hud => Get<HUDMenuEventListner>("HUD");

    /// <summary>
    /// The position (0,0,5) is where the door test sees GetInCar appear after 0.1 s. The sit button
    /// is pressed only after that, and the 2 s run leaves time for the player to be seated.
    /// </summary>
    void EnterCarAtItsDoor()
    {
        player.transform.position = new Vector3(0, 0, 5);
        Run(0.1f);
        hud.ToggleSitButton();
        Run(2);
    }

    [Fact]
    public void WalkFollowsTheCameraAtHalfSpeedUnlessRunning()
    {
        var body = player.GetComponent<Rigidbody>();
        Input.SetAxis("Vertical", 1);
        Run(0.5f);
        Vector3 forward = Find("Camera").transform.forward;
        forward.y = 0;
        // Walking velocity is the camera's forward with y removed, normalized, and scaled to 2.
        // Half a second at 2 units per second covers about 1 unit, so the 0.9 bound allows for
        // ramp-up.
        Assert.Equal(forward.normalized * 2, body.velocity);
        Assert.True(player.transform.position.z > 0.9f);

        Constants.isRun = true;
        Run(0.1f);
        // Running doubles the speed to a magnitude of 4, checked to 2 decimals.
        Assert.Equal(4, body.velocity.magnitude, 2);

        // With control switched off, the body stops completely even though the Vertical axis is
        // still held at 1.
        Constants.userCanControl = false;
        Run(0.1f);
        Assert.Equal(Vector3.zero, body.velocity);
    }

    [Fact]
    public void DoorTriggerOffersTheCarAndTheSitButtonSeatsThePlayer()
    {
        player.transform.position = new Vector3(0, 0, 5);
        Run(0.1f);
        Assert.True(Find("GetInCar").activeSelf);
        // Walking back to the origin leaves the door trigger, which hides the offer again.
        player.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.False(Find("GetInCar").activeSelf);

        EnterCarAtItsDoor();
        var car = Get<CarController>("Car");
        Assert.Equal(PersonMode.Drive, player.personMode);
        Assert.Same(car.transform, player.transform.parent);
        Assert.False(player.personMesh.enabled);
        // Entering the car turns its physics on and retags it as the player's vehicle.
        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Constants.tagPlayerVehicle, car.tag);
        var carCamera = Get<EVP.VehicleCameraController>("Camera");
        Assert.True(carCamera.enabled);
        Assert.Same(car.transform, carCamera.target);
    }

    [Fact]
    public void PedalsAndKeysDriveBothKitsAndGetOutShowsOnlyWhenSlow()
    {
        EnterCarAtItsDoor();
        var car = Find("Car").transform;
        Assert.True(Find("GetOutCar").activeSelf);
        // The HUD pedal and the D key are held together, so the car moves both forward (z > 8) and
        // to the side (x > 1.6) within 1 s.
        hud.onPressAccelerateForward(true);
        Input.SetKey(KeyCode.D, true);
        Run(1);
        Assert.True(car.position.z > 8);
        Assert.True(car.position.x > 1.6f);
        Assert.False(Find("GetOutCar").activeSelf);
        hud.onPressAccelerateForward(false);
        Input.SetKey(KeyCode.D, false);
        // Pressing S after the pedal is released sets brakeInput to a full 1.
        Input.SetKey(KeyCode.S, true);
        Run(0.2f);
        Assert.Equal(1f, Get<EVP.VehicleController>("Car").brakeInput);
        Input.SetKey(KeyCode.S, false);

        // The player gets out, waits 1.5 s, then walks to the bike at (-5,0,0). Holding W drives
        // the bike's accelFwd to 1.
        hud.ToggleSitButton();
        Run(1.5f);
        player.transform.position = new Vector3(-5, 0, 0);
        Run(0.1f);
        hud.ToggleSitButton();
        Input.SetKey(KeyCode.W, true);
        Run(1);
        Assert.Equal(1f, Get<VehicleControl>("Bike").accelFwd);
        Assert.True(Find("Bike").transform.position.z > 2);
    }

    [Fact]
    public void ParkedCarTurnsItsPhysicsOffASecondAfterStartEvenWithoutTheSceneManager()
    {
        // The scene manager is switched off, so the car parks itself after 1.1 s by becoming
        // kinematic and disabling its VehicleController.
        Find("GTTSceneManager").SetActive(false);
        Run(1.1f);
        var car = Find("Car");
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        Assert.False(car.GetComponent<EVP.VehicleController>().enabled);
    }

    [Fact]
    public void SitButtonInDriveWalksThePlayerOutUpright()
    {
        EnterCarAtItsDoor();
        var car = Find("Car").transform;
        // The car is tilted so the test can check that the player leaves with zero x and z
        // rotation. The mode is Busy during the 1.5 s exit and becomes FreeWalk afterward.
        car.rotation = Quaternion.Euler(10, 30, 5);
        hud.ToggleSitButton();
        Assert.Equal(PersonMode.Busy, player.personMode);
        Run(1.5f);
        Assert.Equal(PersonMode.FreeWalk, player.personMode);
        Assert.Null(player.transform.parent);
        Assert.Equal(0, player.transform.eulerAngles.x, 3);
        Assert.Equal(0, player.transform.eulerAngles.z, 3);
        Assert.True(player.personMesh.enabled);
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(CameraType.FollowPerson, Get<CameraController>("Camera").cameraType);
        Assert.False(Get<EVP.VehicleCameraController>("Camera").enabled);
    }

    [Fact]
    public void TrafficCarIsTakenFromItsAiAndGivenBack()
    {
        // When the player takes the traffic car, its TSTrafficAI is disabled and isAICar is
        // cleared. The alerted PoliceCar keeps its VehicleFollowInput enabled.
        PoliceStation.instance.AlertAllPoliceCars();
        hud.EnableEnterTrafficCarButton(Get<EnterTrafficCar>("TrafficCar"));
        Run(2);
        var traffic = Get<CarController>("TrafficCar");
        Assert.Same(traffic, player.carControl);
        Assert.Same(traffic.GetComponent<EnterTrafficCar>(), ManagerOperations.instance.currentPlayerTrafficCar);
        Assert.Equal(PersonMode.Drive, player.personMode);
        Assert.False(traffic.GetComponent<TSTrafficAI>().enabled);
        Assert.False(traffic.isAICar);
        Assert.True(Get<VehicleFollowInput>("PoliceCar").enabled);

        // Getting out restores the AI components and isAICar at once, while the traffic tag
        // returns only after the 1.5 s run.
        hud.ToggleSitButton();
        Assert.True(traffic.GetComponent<TSTrafficAI>().enabled);
        Assert.True(traffic.GetComponent<TSCarControl>().enabled);
        Assert.True(traffic.isAICar);
        Run(1.5f);
        Assert.Equal(Constants.tagTrafficVehicle, traffic.tag);
    }

    [Fact]
    public void BikeRidesWithItsCameraAndMutedMusicAndIsRefusedDuringOtherTasks()
    {
        // With a task assigned and currentTask none, reaching the bike leaves bikeControl null.
        // The player returns to the origin first, so setting PedestrianToLunch and reaching the
        // bike again enters its trigger afresh.
        Constants.isTaskAssigned = true;
        Constants.currentTask = TaskName.none;
        player.transform.position = new Vector3(-5, 0, 0);
        Run(0.1f);
        Assert.Null(player.bikeControl);

        player.transform.position = Vector3.zero;
        Run(0.1f);
        Constants.currentTask = TaskName.PedestrianToLunch;
        player.transform.position = new Vector3(-5, 0, 0);
        Run(0.1f);
        Assert.Same(Get<BikeController>("Bike"), player.bikeControl);
        hud.ToggleSitButton();
        Assert.Equal(PersonMode.Drive, player.personMode);
        // Riding the bike mutes the SoundManager source and sets the vehicle camera's follow
        // distance to 3.5.
        Assert.True(Get<AudioSource>("SoundManager").mute);
        Assert.Equal(3.5f, Get<EVP.VehicleCameraController>("Camera").smoothFollow.distance);
        Run(0.5f);

        hud.ToggleSitButton();
        Assert.Equal(PersonMode.FreeWalk, player.personMode);
        Assert.Null(player.transform.parent);
        Assert.False(Get<AudioSource>("SoundManager").mute);
        Run(1);
        Assert.False(Find("GetOutCar").activeSelf);

        // Moving to (5,0,0) and back re-enters the bike trigger, which shows GetInCar again and
        // lets the player mount a second time.
        player.transform.position = new Vector3(5, 0, 0);
        Run(0.1f);
        player.transform.position = new Vector3(-5, 0, 0);
        Run(0.1f);
        Assert.True(Find("GetInCar").activeSelf);
        hud.ToggleSitButton();
        Assert.Same(player.bikeControl.transform, player.transform.parent);
    }

    [Fact]
    public void StuckCarOffersRespawnForTwoSeconds()
    {
        EnterCarAtItsDoor();
        var car = Find("Car").transform;
        // A drag of 300 and a 90° roll keep the car stuck under throttle. The respawn button
        // appears between 1.9 and 2.0 s, then hides 2 s after W is released.
        car.GetComponent<Rigidbody>().drag = 300;
        car.rotation = Quaternion.Euler(0, 0, 90);
        Input.SetKey(KeyCode.W, true);
        Run(1.9f);
        Assert.False(Find("RespawnButton").activeSelf);
        Run(0.1f);
        Assert.True(Find("RespawnButton").activeSelf);
        Input.SetKey(KeyCode.W, false);
        Run(2);
        Assert.False(Find("RespawnButton").activeSelf);

        Vector3 before = car.position;
        hud.OnRespawnButtonPressed();
        Assert.Equal(Quaternion.identity.eulerAngles, car.eulerAngles);
        // Respawning resets the rotation to identity and moves the car no more than about 5.66
        // units from where it was.
        Assert.True(Vector3.Distance(before, car.position) <= 4 * 1.415f);

        // With ManagerOperations disabled, respawning puts the car on RespawnPoint instead.
        ManagerOperations.instance.enabled = false;
        hud.OnRespawnButtonPressed();
        Assert.Equal(Find("RespawnPoint").transform.position, car.position);
    }

    [Fact]
    public void CameraFollowsOrbitsAndHandsOverToTheCarCamera()
    {
        var camera = Get<CameraController>("Camera");
        // When the player faces +x, the camera settles 4 units behind and 2 units up at (-4,2,0).
        // After only 0.1 s it is still on its way there.
        player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Run(0.1f);
        Assert.True(camera.transform.position.x > -4 && camera.transform.position.x < 0);
        Run(2);
        Assert.Equal(new Vector3(-4, 2, 0), camera.transform.position);

        // Episode 2 raises the camera to a height of 15.
        UserPrefs.currentEpisode = 2;
        Run(2);
        Assert.Equal(15, camera.transform.position.y, 2);

        camera.ChangeCameraType(CameraType.GivingRoundView, player.transform);
        Run(1);
        Vector3 offset = camera.transform.position - player.transform.position;
        Assert.True(offset.z > 1, offset.ToString());

        var arrow = Find("CarArrow").transform;
        Assert.True(arrow.gameObject.activeSelf);
        // The arrow's forward matches the normalized direction from the arrow to the player, so it
        // points at the player. It hides once the player is in the car.
        Assert.Equal((player.transform.position - arrow.position).normalized, arrow.forward);
        EnterCarAtItsDoor();
        Assert.False(arrow.gameObject.activeSelf);
        Assert.True(Get<EVP.VehicleCameraController>("Camera").enabled);
    }
}
