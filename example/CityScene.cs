// The host's part: the city scene as Unity would load it, built from the real classes with their inspector values.
using System;
using System.Collections.Generic;
using System.Linq;
using GoToTown;
using Map;
using UnityEngine;
using UnityEngine.UI;

public static class CityScene
{
    /// <summary>
    /// Every object made through Make is recorded here under its name. A later Make with the same
    /// name replaces the entry, so names must be unique to stay findable. Build clears it first.
    /// </summary>
    static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

    /// <summary>An object of the scene by its name, active or not.</summary>
    public static GameObject Find(string name)
    {
        GameObject g;
        // The Unity bool test on g turns a destroyed object into null instead of a stale
        // reference. Inactive objects are still returned, because the lookup goes through this
        // table and not through a scene search.
        return named.TryGetValue(name, out g) && g ? g : null;
    }

    /// <summary>
    /// Parents the object before setting localPos, so the position is relative to the parent.
    /// Components are added in the given order, and the object is registered by name.
    /// </summary>
    static GameObject Make(string name, GameObject parent, Vector3 localPos, params Type[] components)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.localPosition = localPos;
        foreach (var t in components) g.AddComponent(t);
        named[name] = g;
        return g;
    }

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        return Make(name, parent, Vector3.zero, components);
    }

    /// <summary>
    /// Returns the same object so it can wrap a Make call inline. Its own active flag stays off, so
    /// switching the root on later leaves it inactive.
    /// </summary>
    static GameObject Hidden(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name never made, and gives null when the object lacks T.
    /// </summary>
    static T Get<T>(string name) where T : Component
    {
        return named[name].GetComponent<T>();
    }

    /// <summary>
    /// Height moves the sphere up along local y. For example, radius 1.2 and height 0.5 give a
    /// sphere centred half a unit above the object's origin.
    /// </summary>
    static SphereCollider Sphere(GameObject g, float radius, bool trigger, float height = 0)
    {
        var c = g.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        c.center = new Vector3(0, height, 0);
        return c;
    }

    /// <summary>A car with its door points, a DriverDoor trigger, a wheel and its physics kit.</summary>
    static T Car<T>(string name, GameObject scene, Vector3 pos, bool withDoor, params Type[] extra) where T : CarController
    {
        // Cars run on the EVP kit, the bike on the other one.
        bool evp = typeof(T) != typeof(BikeController);
        // The Rigidbody and the physics kit are added before T, so they are already on the object
        // when T is added.
        var car = Make(name, scene, pos, typeof(Rigidbody), evp ? typeof(EVP.VehicleController) : typeof(VehicleControl));
        var control = car.AddComponent<T>();
        foreach (var t in extra) car.AddComponent(t);
        // Keeps physType in step with the kit added above: EVP for cars, RCK for the bike.
        control.physType = evp ? PhysType.EVP : PhysType.RCK;
        // All four door points lie on the car's left side (negative x), from the driver's seat at
        // x -0.4 out to the approach point at x -1.8.
        control.leftDoor = Make(name + "LeftDoor", car, new Vector3(-0.9f, 0.5f, 0.3f)).transform;
        control.driversPos = Make(name + "DriversPos", car, new Vector3(-0.4f, 0.5f, 0)).transform;
        control.afterDoorOpeningPos = Make(name + "AfterDoorPos", car, new Vector3(-1.2f, 0, 0.3f)).transform;
        control.beforeDoorOpeningPos = Make(name + "BeforeDoorPos", car, new Vector3(-1.8f, 0, 0)).transform;
        // A solid sphere of radius 1.2, raised 0.5, serves as the car's tagged body collider.
        control.taggedColliders = new Collider[] { Sphere(car, 1.2f, false, 0.5f) };
        // The bike passes false and gets its trigger from Build instead.
        if (withDoor)
        {
            var door = Make(name + "DriverDoor", car, new Vector3(-1.5f, 0, 0));
            door.tag = "DriverDoor";
            Sphere(door, 1f, true, 1);
        }
        Make(name + "Wheel", car, new Vector3(-0.8f, 0.3f, 1.2f), typeof(WheelCollider));
        return control;
    }

    public static void Build()
    {
        // Clearing the table stops a second Build from returning objects left over from an earlier
        // one.
        named.Clear();
        // Everything is built under an inactive root and then switched on, as Unity loads a scene:
        // inspector values are in place before Awake.
        var scene = Hidden(new GameObject("Scene"));

        var managers = Make("ManagerOperations", scene, typeof(ManagerOperations));
        Make("GTTSceneManager", scene, typeof(GTTSceneManager));
        Make("PoliceStation", scene, typeof(PoliceStation));
        var sound = Make("SoundManager", scene, typeof(SoundManager)).GetComponent<SoundManager>();
        sound.carDoorOpenClip = new AudioClip("DoorOpen");
        sound.carDoorCloseClip = new AudioClip("DoorClose");
        sound.buttonClickClip = new AudioClip("Click");
        sound.levelSuccessClip = new AudioClip("LevelSuccess");
        sound.levelFailClip = new AudioClip("LevelFail");
        Make("GameManager", scene, typeof(GameManager));

        // The player.
        var player = Make("Player", scene, typeof(PersonController), typeof(DoorHelper), typeof(PlayerFightHandler), typeof(PlayerTapDance));
        player.tag = "Player";
        var capsule = player.GetComponent<CapsuleCollider>();
        // Raises the player's capsule by one unit so it is centred on the body rather than at the
        // feet.
        capsule.center = new Vector3(0, 1, 0);
        var person = player.GetComponent<PersonController>();
        person.personMesh = Make("PersonMesh", player, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        player.GetComponent<PlayerFightHandler>().powerPunchEffect = Hidden(Make("PowerPunchEffect", player));
        // An empty array, not null, so the handler has no attack effects to show.
        player.GetComponent<PlayerFightHandler>().attackEffect = new GameObject[0];
        managers.GetComponent<ManagerOperations>().player = person;

        // The camera.
        var cam = Make("Camera", scene, new Vector3(0, 2, -4), typeof(Camera), typeof(EVP.VehicleCameraController), typeof(CameraController));
        cam.tag = "MainCamera";
        // The EVP camera controller is present but disabled, so its update methods do not run once
        // the scene is switched on.
        cam.GetComponent<EVP.VehicleCameraController>().enabled = false;
        var camera = cam.GetComponent<CameraController>();
        camera.targetToFollow = player.transform;
        camera.targetRigidBody = player.GetComponent<Rigidbody>();
        // Each camera type gets its own distance and height. For example, following the person
        // puts the camera 4 back and 2 up, while following a car puts it 6.5 back and 3 up with
        // slower damping (2 against 6).
        camera.cameraValuesForPerson = new CameraValues { camDistanceFromTarget = 4, camHeightAboveTarget = 2, damping = 6, lookAtPointHeightAboveTarget = 1.5f };
        camera.cameraValuesForCar = new CameraValues { camDistanceFromTarget = 6.5f, camHeightAboveTarget = 3, damping = 2, lookAtPointHeightAboveTarget = 1 };
        camera.cameraValuesForRoundView = new CameraValues { camDistanceFromTarget = 10, camHeightAboveTarget = 5, damping = 2, lookAtPointHeightAboveTarget = 0 };
        camera.cameraValuesFromPersonToCar = new CameraValues { camDistanceFromTarget = 5, camHeightAboveTarget = 2.5f, damping = 3, lookAtPointHeightAboveTarget = 1 };

        // Vehicles: a parked car, a bike, a traffic car, a police car and a car for sale.
        var car = Car<CarController>("Car", scene, new Vector3(1.5f, 0, 6), true);
        car.arrow = Make("CarArrow", car.gameObject, new Vector3(0, 3, 0), typeof(LookAtTarget)).GetComponent<LookAtTarget>();
        var bike = Car<BikeController>("Bike", scene, new Vector3(-6, 0, 0), false);
        // The Bike tag is the same one BikeController.AssignITSTag restores and DoorHelper selects
        // by.
        bike.tag = "Bike";
        // This trigger sphere of radius 1.5 on the bike itself takes the place of the DriverDoor
        // child that cars get.
        Sphere(bike.gameObject, 1.5f, true);
        var traffic = Car<CarController>("TrafficCar", scene, new Vector3(20, 0, 10), true, typeof(TSTrafficAI), typeof(TSNavigation), typeof(TSCarControl), typeof(EnterTrafficCar));
        traffic.isAICar = true;
        // The tag comes from Constants, the same value HitTrafficCar compares against, so the two
        // stay in step.
        traffic.tag = Constants.tagTrafficVehicle;
        traffic.GetComponent<TSTrafficAI>().cruiseSpeed = 3;
        var police = Car<CarController>("PoliceCar", scene, new Vector3(-20, 0, -10), true, typeof(PoliceCar));
        police.isAICar = true;
        // Each of these components is switched off, so the police car stays parked with no
        // cruising, no following, no busting and no lights until something enables them.
        police.GetComponent<TSTrafficAI>().cruiseSpeed = 0;
        police.GetComponent<VehicleFollowInput>().enabled = false;
        police.GetComponent<PoliceBustingBehavior>().enabled = false;
        police.GetComponent<PoliceLights>().enabled = false;
        // The light starts hidden to match the disabled PoliceLights, which shows its lights only
        // from its own OnEnable.
        police.GetComponent<PoliceLights>().lights = new[] { Hidden(Make("PoliceLight", police.gameObject, new Vector3(0, 1.5f, 0), typeof(MeshRenderer), typeof(BlinkRenderer))) };
        var forSale = Car<CarController>("CarForSale", scene, new Vector3(-6, 0, 8), true, typeof(CarForSale));
        // Not the driver's car, so it takes no driving input until
        // CarForSale.VehiclePurchaseSuccessful sets driversCar back to true.
        forSale.driversCar = false;
        forSale.GetComponent<CarForSale>().carStats = new CarStats { name = "Roadster", price = 500 };

        // A pedestrian to talk to and punch, and the lunch destination.
        var walker = Make("Pedestrian", scene, new Vector3(0, 0, 16), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(HealthEnemy), typeof(PedestrianTalkTrigger));
        walker.tag = "Pedistrian";
        walker.layer = LayerMask.NameToLayer("Enemy");
        // Drag damps the horizontal push that HealthEnemy.ApplyDamage gives the body.
        walker.GetComponent<Rigidbody>().drag = 5;
        walker.GetComponent<CapsuleCollider>().center = new Vector3(0, 1.5f, 0);
        // The talk trigger is an untagged child, heard by PedestrianTalkTrigger through the pedestrian's body.
        Sphere(Make("TalkTrigger", walker), 3, true, 1);
        // taskTriggers is indexed by (int)TaskName, so only the task with value 3 has a
        // destination. The null entries are skipped by ResetTriggers, and the lunch trigger stays
        // hidden until ResetTriggers activates it for the current task.
        Make("GTT_TriggerManager", scene, typeof(GTT_TriggerManager)).GetComponent<GTT_TriggerManager>().taskTriggers =
            new[] { null, null, null, Hidden(Make("LunchTrigger", scene, new Vector3(40, 0, 40))) };

        // The HUD and the stick.
        var hudObject = Make("HUD", scene, typeof(HUDMenuEventListner));
        var hud = hudObject.GetComponent<HUDMenuEventListner>();
        managers.GetComponent<ManagerOperations>().HUD = hud;
        managers.GetComponent<ManagerOperations>().joystick = Make("Joystick", scene);
        hud.SitButtonRoot = Make("SitButtonRoot", hudObject);
        // Both car buttons start hidden.
        hud.getInCar = Hidden(Make("GetInCar", hudObject));
        hud.getOutCar = Hidden(Make("GetOutCar", hudObject));
        hud.healthBar = Make("HealthBar", Make("HealthBarRoot", hudObject), typeof(UISprite)).GetComponent<UISprite>();
        hud.steeringWheel = Make("SteeringWheel", hudObject, typeof(SteeringWheel)).GetComponent<SteeringWheel>();
        hud.leftSteerBtn = Make("LeftSteer", hudObject);
        hud.rightSteerBtn = Make("RightSteer", hudObject);
        hud.OldControls = new[] { Make("Pedals", hudObject) };
        hud.NewControls = new[] { Make("TiltPedals", hudObject) };
        // The drive controls start hidden while the player is on foot.
        hud.switchableObjects = new[] { Hidden(Make("DriveControls", hudObject)) };
        hud.timerLabel = Make("TimerLabel", hudObject, typeof(Text)).GetComponent<Text>();
        hud.coinText = Make("CoinText", hudObject, typeof(Text)).GetComponent<Text>();
        hud.respawnButton = Hidden(Make("RespawnButton", hudObject));
        hud.startTalkBtn = Hidden(Make("StartTalkBtn", hudObject));
        hud.punchBtn = Make("PunchBtn", hudObject);
        // Every dialogue widget, including the offer buttons and the cancel button, starts hidden.
        hud.DialogueBg = Hidden(Make("DialogueBg", hudObject, typeof(Image))).GetComponent<Image>();
        hud.DialogueText = Hidden(Make("DialogueText", hudObject, typeof(Text))).GetComponent<Text>();
        hud.PlayerOn = Hidden(Make("PlayerOn", hudObject, typeof(Image))).GetComponent<Image>();
        hud.PedestarianOn = Hidden(Make("PedestarianOn", hudObject, typeof(Image))).GetComponent<Image>();
        hud.OfferDanceBtn = Hidden(Make("OfferDanceBtn", hudObject, typeof(Button))).GetComponent<Button>();
        hud.OfferDrinkBtn = Hidden(Make("OfferDrinkBtn", hudObject, typeof(Button))).GetComponent<Button>();
        hud.ConversationCancelButton = Hidden(Make("ConversationCancelButton", hudObject, typeof(Button))).GetComponent<Button>();
        var stunts = Make("StuntsManager", scene, typeof(StuntsManager)).GetComponent<StuntsManager>();
        stunts.hud = hud;
        stunts.playerCar = car;
        // The respawn point is a plain marker object at (6, 0, -10).
        stunts.respawnPoint = Make("RespawnPoint", scene, new Vector3(6, 0, -10)).transform;

        // The map: small and large views, the player's marker, police markers, route arrows and junctions.
        var map = Make("Map", scene, typeof(MapHandler));
        managers.GetComponent<ManagerOperations>().Map = map;
        map.GetComponent<MapHandler>().reqSmallView = new[] { Make("SmallMap", map) };
        map.GetComponent<MapHandler>().reqLargeView = new[] { Make("LargeMap", map) };
        Make("PlayerIndicator", map, typeof(MapBusIndicator)).GetComponent<MapBusIndicator>().busIndicatorHeight = 500;
        // The marker prefab sits hidden under the scene, not the map, so it is never shown itself.
        Make("PoliceMarkers", map, typeof(MapBusStopIndicator)).GetComponent<MapBusStopIndicator>().indicatorPrefab = Hidden(Make("PoliceMarker", scene));
        Make("Route", map, typeof(MapRouteMaker));
        var junctions = Make("MapSignals", scene, typeof(MapSignalManager));
        var signals = new MapSignal[4];
        for (int i = 0; i < 4; i++)
        {
            // i % 2 and i / 2 lay the four junctions on a 50-unit square: (0,0), (50,0), (0,50)
            // and (50,50), named Signal (1) to Signal (4).
            signals[i] = Make("Signal (" + (i + 1) + ")", junctions, new Vector3(i % 2 * 50, 0, i / 2 * 50), typeof(MapSignal)).GetComponent<MapSignal>();
        }
        for (int i = 0; i < 4; i++)
        {
            // Chains the junctions 1→2→3→4. The last gets an empty list, not null, so it leads
            // nowhere.
            signals[i].leadsToSignals = i < 3 ? new List<MapSignal> { signals[i + 1] } : new List<MapSignal>();
        }

        // Effects.
        Make("Skidmarks", scene, typeof(MeshFilter), typeof(SkidmarksMSK));
        Make("Indicator", scene, new Vector3(0, 3, 16), typeof(BlinkRenderer));
        // The RearLookAt object targets the player.
        Make("RearLookAt", scene, new Vector3(2, 0, 0), typeof(RearLookAt)).GetComponent<RearLookAt>().target = player.transform;
        Make("GizmoObject", scene, new Vector3(0, 0, 2), typeof(GizmoObject));

        // The level menu between a main menu and the next one.
        var levelMenu = Make("LevelMenu", scene, typeof(LevelSelectionMenuManager));
        // The menus are MainMenu (0), the active level menu (1) and VehicleMenu (2).
        Make("MenuManager", scene, typeof(MenuManager)).GetComponent<MenuManager>().menus = new[] { Hidden(Make("MainMenu", scene)), levelMenu, Hidden(Make("VehicleMenu", scene)) };
        // currentMenu 1 points at the level menu, the only one of the three left active.
        Get<MenuManager>("MenuManager").currentMenu = 1;
        var panel = Make("DragPanel", levelMenu, typeof(RectTransform));
        levelMenu.GetComponent<LevelSelectionMenuManager>().dragPanel = panel.GetComponent<RectTransform>();
        // Makes sixteen level buttons named "1" to "16". Each has a lock, a selected mark and
        // three stars; level 5's stars, for example, are Star5_1 to Star5_3.
        for (int level = 1; level <= 16; level++)
        {
            var button = Make(level.ToString(), panel, typeof(LevelSelectionMenuListnerNew)).GetComponent<LevelSelectionMenuListnerNew>();
            button.tag = "btnLevel";
            button.lockedSprite = Make("Lock" + level, button.gameObject);
            button.SelectedSprite = Make("Selected" + level, button.gameObject);
            button.Stars = Enumerable.Range(1, 3).Select(s => Make("Star" + level + "_" + s, button.gameObject)).ToArray();
        }

        // Switching the root on activates every object whose own flag is set. Everything made
        // through Hidden stays inactive.
        scene.SetActive(true);
    }
}
