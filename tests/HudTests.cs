/*
 * Drives the HUD's handlers through the city scene and checks the results: control layouts, pedal
 * and steering values, the timer, the health bar, the buy popup, the pedestrian conversation,
 * fight moves and the map toggle. Each test calls handlers on the HUD reached through
 * ManagerOperations.instance and advances the scene with Run or Engine.Frame. It then reads the
 * static input fields imported from HUDMenuEventListner or the active flags of named scene
 * objects. Shown turns a list of names into a string of 1s and 0s, so a whole layout is checked in
 * one assertion.
 */
using System.Linq;
using GoToTown;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HUDMenuEventListner;

public class HudTests : SceneTest
{
    /// <summary>
    /// Evaluated on every access, so each test reaches the HUD of the scene that its own
    /// constructor built.
    /// </summary>
    static HUDMenuEventListner Hud => ManagerOperations.instance.HUD;

    static string Shown(params string[] names)
    {
        // One character per name, in the given order: '1' when that object's activeSelf is true.
        // For example, {"A","B"} with only B active gives "01".
        return string.Concat(names.Select(n => Find(n).activeSelf ? "1" : "0"));
    }

    [Fact]
    public void LayoutsFollowSteeringModeAndControlType()
    {
        // Fixed order for the layout strings below. "11010" is the layout left by the
        // constructor's accelerometerFactor of 2, before any switch.
        var order = new[] { "LeftSteer", "RightSteer", "SteeringWheel", "Pedals", "TiltPedals" };
        Assert.Equal("11010", Shown(order));
        // Factor 0 with the Car control type shows the steering wheel and pedals. Factor 1 with
        // changecontrols leaves tilt pedals alone.
        UserPrefs.accelerometerFactor = 0;
        Hud.UpdateControls(ControlType.Car);
        Assert.Equal("00110", Shown(order));
        UserPrefs.accelerometerFactor = 1;
        Hud.changecontrols();
        Assert.Equal("00001", Shown(order));
        // Person control hides all five driving widgets.
        Hud.UpdateControls(ControlType.Person);
        Assert.Equal("00000", Shown(order));

        order = new[] { "DriveControls", "Joystick", "TiltPedals" };
        // True shows the drive controls without the joystick; false swaps to the joystick and tilt
        // pedals.
        ManagerOperations.instance.SwitchInputMethod(true);
        Assert.Equal("100", Shown(order));
        ManagerOperations.instance.SwitchInputMethod(false);
        Assert.Equal("011", Shown(order));
    }

    [Fact]
    public void PedalsAndTurnsRampEachPhysicsStepBrakeWins()
    {
        // Run(0.1f) plays Math.Round(0.1*60) = 6 frames. After them, accelerate reads 0.125 and
        // the left turn reads -0.125, since left is negative. The timer label still shows zero
        // seconds.
        Hud.onPressAccelerateForward(true);
        Hud.onPressTurnLeft(true);
        Run(0.1f);
        Assert.Equal(0.125f, accelPressedTime, 3);
        Assert.Equal(-0.125f, steerPressedTime, 3);
        Assert.Equal("0 : 00", Get<Text>("TimerLabel").text);

        // With the brake held, accelerate drops to 0 even though its button was never released.
        // Releasing the turn returns steering to 0.
        Hud.onPressBrake(true);
        Hud.onPressTurnLeft(false);
        Run(0.1f);
        Assert.Equal(0, accelPressedTime);
        Assert.Equal(0, steerPressedTime);
        // 90 more frames bring the total to 1.7 s, and the label shows one whole second as "0 :
        // 01".
        Run(1.5f);
        Assert.Equal("0 : 01", Get<Text>("TimerLabel").text);
    }

    [Fact]
    public void TiltSteersPastItsDeadZoneAndTheWheelInModeZero()
    {
        // Factor 1 is tilt steering: an x acceleration of 0.3 gives steering 0.45 after 6 frames.
        UserPrefs.accelerometerFactor = 1;
        Input.acceleration = new Vector3(0.3f, 0, 0);
        Run(0.1f);
        Assert.Equal(0.45f, steerPressedTime, 3);
        // A tilt of -0.15 leaves steering at 0.45, so a tilt that small changes nothing and the
        // last value is kept.
        Input.acceleration = new Vector3(-0.15f, 0, 0);
        Run(0.1f);
        Input.acceleration = Vector3.zero;
        Assert.Equal(0.45f, steerPressedTime, 3);

        // Factor 0 steers with the on-screen wheel: a wheel angle of -100 gives -0.5.
        UserPrefs.accelerometerFactor = 0;
        Get<SteeringWheel>("SteeringWheel").wheelAngle = -100;
        Run(0.1f);
        Assert.Equal(-0.5f, steerPressedTime, 3);
    }

    [Fact]
    public void ForwardDriveAcceleratesReverseDriveReverses()
    {
        // In forward drive the pedal sets isAccel. After reverse drive is chosen, the same pedal
        // sets isReverse instead and ramps reversePressedTime to the same 0.125 after 6 frames.
        Hud.onClickFwdDrive();
        Hud.onPressAccelerateForward(true);
        Assert.True(isAccel);
        Hud.onClickRwdDrive();
        Hud.onPressAccelerateForward(true);
        Run(0.1f);
        Assert.False(isAccel);
        Assert.True(isReverse);
        Assert.Equal(0.125f, reversePressedTime, 3);
    }

    [Fact]
    public void HandlersDoNothingOutsideGameplay()
    {
        // In the STORE state every handler does nothing, and pause leaves timeScale at 1. Back in
        // GAMEPLAY, the pedal works again.
        GameManager.Instance.ChangeState(GameManager.GameState.STORE);
        Hud.onPressAccelerateForward(true);
        Hud.onPressBrake(true);
        Hud.onPressTurnLeft(true);
        Hud.onPressTurnRight(true);
        Hud.onClickRwdDrive();
        Hud.onClickPauseButton();
        Assert.False(isAccel || isBrakePressed || isLeft || isRight);
        Assert.Equal(1, Time.timeScale);
        GameManager.Instance.ChangeState(GameManager.GameState.GAMEPLAY);
        Hud.onPressAccelerateForward(true);
        Assert.True(isAccel);
    }

    [Fact]
    public void PauseStopsTime()
    {
        // Pausing sets PAUSED and timeScale 0, so a second of frames leaves the HUD's time value
        // unchanged.
        Hud.onClickPauseButton();
        float time = Hud.time;
        Run(1);
        Assert.Equal(GameManager.GameState.PAUSED, GameManager.Instance.GetCurrentGameState());
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(time, Hud.time);
    }

    [Fact]
    public void HealthBarFillsAndHidesAtZero()
    {
        // A health of 0.5 goes straight to the bar's fill. Resetting health and armor empties the
        // bar and hides its root object.
        Hud.SetCurrentHealth(0.5f);
        Assert.Equal(0.5f, Get<UISprite>("HealthBar").fillAmount);
        Assert.True(Find("HealthBarRoot").activeSelf);
        Hud.ResetHealthAndArmor();
        Assert.Equal(0, Get<UISprite>("HealthBar").fillAmount);
        Assert.False(Find("HealthBarRoot").activeSelf);
    }

    /// <summary>
    /// Plays one frame and opens the purchase popup for the scene's car. It checks that player
    /// control is suspended while the popup shows, then returns the popup found in the scene.
    /// </summary>
    static BuyVehicle Offer()
    {
        Engine.Frame();
        Hud.ShowVehicleBuyPopup(Get<CarForSale>("CarForSale"));
        Assert.False(Constants.userCanControl);
        return Object.FindObjectOfType<BuyVehicle>();
    }

    [Fact]
    public void BuyingPaysAndHandsTheCarOver()
    {
        // 700 coins against the shown price of 500 leaves $200. One frame later the popup is gone,
        // the car belongs to the driver and its CarForSale component has been removed.
        UserPrefs.totalCoins = 700;
        var popup = Offer();
        Assert.Equal("Do you want to purchase Roadster for $ 500", popup.GetComponentInChildren<Text>().text);
        popup.OnBuyButtonClicked();
        Engine.Frame();
        Assert.Null(Object.FindObjectOfType<BuyVehicle>());
        Assert.Equal("$200", Get<Text>("CoinText").text);
        Assert.True(Get<CarController>("CarForSale").driversCar);
        Assert.Null(Get<CarForSale>("CarForSale"));
    }

    [Fact]
    public void TooFewCoinsRefuseCancelClosesTheExactPriceBuys()
    {
        // 499 is one coin short: buying switches to OUTOFCOINS and leaves the car unowned.
        // Cancelling restores control, closes the popup and spends nothing.
        UserPrefs.totalCoins = 499;
        Offer().OnBuyButtonClicked();
        Assert.Equal(GameManager.GameState.OUTOFCOINS, GameManager.Instance.GetCurrentGameState());
        Assert.False(Get<CarController>("CarForSale").driversCar);
        Offer().OnCancelButtonClicked();
        Engine.Frame();
        Assert.True(Constants.userCanControl);
        Assert.Null(Object.FindObjectOfType<BuyVehicle>());
        Assert.Equal(499, UserPrefs.totalCoins);

        // Exactly the price is enough and leaves 0 coins.
        UserPrefs.totalCoins = 500;
        Offer().OnBuyButtonClicked();
        Assert.Equal(0, UserPrefs.totalCoins);
        Assert.True(Get<CarController>("CarForSale").driversCar);
    }

    [Fact]
    public void TalkButtonShowsNearAPedestrianTalkingOpensTheConversation()
    {
        // Holding the vertical axis for 6.5 s brings the player near the pedestrian, which shows
        // the talk button. Four more seconds carry him past, and the button hides.
        Input.SetAxis("Vertical", 1);
        Run(6.5f);
        Assert.True(Find("StartTalkBtn").activeSelf);
        Run(4);
        Input.SetAxis("Vertical", 0);
        Assert.False(Find("StartTalkBtn").activeSelf);

        // Talking zeroes the pedestrian's velocity, shows the greeting and both offer buttons, and
        // hides punch and pedals. Cancelling reverses exactly those five.
        Get<Rigidbody>("Pedestrian").velocity = Vector3.one;
        Hud.OnClickStartTalktoPedestrian();
        Assert.Equal(Vector3.zero, Get<Rigidbody>("Pedestrian").velocity);
        Assert.Equal("Hye, Lets go out for Lunch.", Hud.DialogueText.text);
        var ui = new[] { "DialogueText", "OfferDanceBtn", "OfferDrinkBtn", "PunchBtn", "Pedals" };
        Assert.Equal("11000", Shown(ui));
        Hud.OnClickCancelConversationButton();
        Assert.Equal("00011", Shown(ui));
    }

    [Fact]
    public void AcceptedOffersTakeThePedestrianToLunchRefusalsDoNot()
    {
        var walker = Find("Pedestrian");
        // Marks the pedestrian as the talk target without walking the player over.
        Hud.EnableStartTalkBtn(true, walker);
        bool accepted = false, refused = false;
        // The dance offer's answer varies, so up to 50 rounds run until both an acceptance and a
        // refusal have been seen. Each round first resets the task and reactivates the pedestrian.
        for (int i = 0; i < 50 && !(accepted && refused); i++)
        {
            Constants.currentTask = TaskName.none;
            walker.SetActive(true);
            Hud.OnClickStartTalktoPedestrian();
            Hud.OnClickOfferDanceBtn();
            // An acceptance is recognised by its reply text. Only an acceptance sets the lunch
            // task and hides the pedestrian, and either reply closes within 2.1 s.
            bool yes = Hud.DialogueText.text == "Ok, Let's Go.";
            Assert.Equal(yes, Constants.currentTask == TaskName.PedestrianToLunch);
            Assert.Equal(yes, !walker.activeSelf);
            Run(2.1f);
            Assert.False(Hud.DialogueText.gameObject.activeSelf);
            accepted |= yes;
            refused |= !yes;
        }
        Assert.True(accepted && refused);

        // Clears the task and saved flags, so the drink offer can be seen setting them.
        Constants.isTaskAssigned = false;
        UserPrefs.isWithPedistrian = false;
        PlayerPrefs.SetInt("isWithPedistrian", 0);
        walker.SetActive(true);
        Hud.OnClickStartTalktoPedestrian();
        Hud.OnClickOfferDrinkBtn();
        // The accepted drink sets a task deadline 600 seconds from now and saves isWithPedistrian
        // as 1. It hands the pedestrian to the trigger manager and shows the lunch trigger in
        // place of the walker.
        Assert.Equal(Time.time + 600, Constants.endTimeForActiveTask, 3);
        Assert.True(Constants.isTaskAssigned && UserPrefs.isWithPedistrian);
        Assert.Equal(1, PlayerPrefs.GetInt("isWithPedistrian"));
        Assert.Same(walker, Get<GTT_TriggerManager>("GTT_TriggerManager").pedestrianWithPlayer);
        Assert.Equal("10", Shown("LunchTrigger", "Pedestrian"));
        Assert.False(Hud.DialogueText.gameObject.activeSelf);
        // Later drink offers reply again: first with the acceptance line, then with the refusal
        // line.
        Hud.OnClickOfferDrinkBtn();
        Assert.Equal("Ok, Let's Go.", Hud.DialogueText.text);
        Hud.OnClickOfferDrinkBtn();
        Assert.Equal("Sorry, I am getting late from work!", Hud.DialogueText.text);
    }

    [Fact]
    public void PunchAttacksAtMostOnceASecondAndDamagesAhead()
    {
        var parameters = Get<Animator>("Player").parameters;
        // The animator's parameter dictionary is read directly; setting isDancing first shows that
        // a punch clears it.
        parameters["isDancing"] = true;
        Hud.OnClickPunch();
        Engine.Frame();
        Assert.Equal(true, parameters["Attack"]);
        Assert.Equal(true, parameters["isMeleeFight"]);
        Assert.Equal(false, parameters["isDancing"]);
        Hud.OnDeSelectPunch();
        Engine.Frame();
        Assert.Equal(false, parameters["isMeleeFight"]);
        // After the parameters are cleared, a second punch sets nothing within 0.9 s and sets
        // Attack by 1.1 s, so attacks come at most once a second.
        parameters.Clear();
        Hud.OnClickPunch();
        Run(0.9f);
        Assert.Empty(parameters);
        Run(0.2f);
        Assert.Equal(true, parameters["Attack"]);
        Hud.OnDeSelectPunch();

        var fight = Get<PlayerFightHandler>("Player");
        var health = Get<HealthEnemy>("Pedestrian");
        // The pedestrian is 4.5 units ahead (his talk sphere in reach is no target), 2.1, then 1.5.
        foreach (var z in new[] { 11.5f, 13.4f })
        {
            Find("Player").transform.position = new Vector3(0, 0, z);
            fight.MeleeDamageEnemy(0);
        }
        Find("Player").transform.position = new Vector3(0, 0, 14);
        // At 1.5 units, MeleeDamageEnemy(1) leaves health at 100. MeleeDamageEnemy(0) takes 25 and
        // marks the pedestrian attacked.
        fight.MeleeDamageEnemy(1);
        Assert.Equal(100, health.health);
        fight.MeleeDamageEnemy(0);
        Assert.Equal(75, health.health);
        Assert.True(health.attacked);
    }

    [Fact]
    public void ThreatsAttackModesAndThePowerPunchEffect()
    {
        var fight = Get<PlayerFightHandler>("Player");
        var walker = Find("Pedestrian");
        var health = walker.GetComponent<HealthEnemy>();
        // No threat is applied to a pedestrian already attacked, to one 40 units away, or to one
        // 25 units away outside the Enemy layer. Only the 25-unit pedestrian on the Enemy layer
        // becomes threatened.
        health.attacked = true;
        fight.ThreatenSurroundingPeople();
        Assert.False(health.isThreatened);
        health.attacked = false;
        walker.transform.position = new Vector3(0, 0, 40);
        fight.ThreatenSurroundingPeople();
        Assert.False(health.isThreatened);
        walker.transform.position = new Vector3(0, 0, 25);
        walker.layer = 0;
        fight.ThreatenSurroundingPeople();
        Assert.False(health.isThreatened);
        walker.layer = LayerMask.NameToLayer("Enemy");
        fight.ThreatenSurroundingPeople();
        Assert.True(health.isThreatened);

        // Forty draws check that the attack mode is always one of 0, 2, 4, 6 or 8.
        for (int i = 0; i < 40; i++)
        {
            fight.GetRandomAttackType();
            Assert.Contains((float)Get<Animator>("Player").parameters["AttackMode"], new[] { 0f, 2, 4, 6, 8 });
        }

        // The effect stays visible past 1.9 s and is hidden by 2.1 s.
        fight.EnablePowerPunchEffect();
        Run(1.9f);
        Assert.True(Find("PowerPunchEffect").activeSelf);
        Run(0.2f);
        Assert.False(Find("PowerPunchEffect").activeSelf);
    }

    [Fact]
    public void SwitchMapTogglesSmallAndLargeViews()
    {
        // Each call swaps which map is active, starting from the small one.
        Hud.SwitchMap();
        Assert.Equal("01", Shown("SmallMap", "LargeMap"));
        Hud.SwitchMap();
        Assert.Equal("10", Shown("SmallMap", "LargeMap"));
    }
}
