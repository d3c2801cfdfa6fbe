/*
 * Connects the in-game HUD's touch buttons to the driving and on-foot code. Button handlers set
 * public static flags (isAccel, isReverse, isLeft, isRight, isBrakePressed, isAttack). FixedUpdate
 * turns those flags into the values accelPressedTime, reversePressedTime and steerPressedTime.
 * Most input handlers do nothing unless GameManager is in GAMEPLAY. changecontrols shows a control
 * layout chosen by controlType and UserPrefs.accelerometerFactor, where 0 is the wheel, 1 is tilt
 * and 2 is steer buttons. The HUD also runs the health bar, the respawn button, the vehicle
 * purchase popup and a short pedestrian conversation that can assign a lunch task.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.UI;

public class HUDMenuEventListner : MonoBehaviour {

	public static string msg = "";
	/// <summary>
	/// Set by UpdateControls and read by changecontrols to pick a layout. Until UpdateControls is
	/// called it holds the enum's default value.
	/// </summary>
	GoToTown.ControlType controlType;
	GameObject Player;
	GameObject Pedestarian;
	public GameObject[] switchableObjects;
	public GameObject SitButtonRoot;
	public UISprite healthBar;
	public SteeringWheel steeringWheel;
	AudioSource soundManagerAudio;
	Vector3 org;
	public GameObject getInCar;
	public GameObject getOutCar;
	/// <summary>
	/// These static flags outlive this component and are read from elsewhere, so Start clears them
	/// to stop a new level from inheriting a held pedal or steer.
	/// </summary>
	public static bool isReverse = false;
	public static bool isAccel = false;
	public static bool isLeft = false;
	public static bool isRight = false;
	public static bool isBrakePressed = false;
	bool isBackDrive = false;
	bool soundChanged;
	/// <summary>
	/// Its meaning depends on the steering mode. It is the wheel's input in mode 0, tilt x times
	/// 1.5 in mode 1, and a running sum of plus or minus factor per FixedUpdate in mode 2. It is
	/// not clamped here.
	/// </summary>
	public static float steerPressedTime = 0;
    public static float accelPressedTime = 0;
    public static float reversePressedTime = 0;
	public static float brakePressedTime = 0;
	public static bool isPaused = false;
	/// <summary>
	/// Elapsed seconds counted in FixedUpdate and shown on timerLabel.
	/// </summary>
	public float time = 0;
	/// <summary>
	/// Step added to a ramp on each FixedUpdate. For example, 40 steps of holding accelerate bring
	/// accelPressedTime to 1.0.
	/// </summary>
	float factor = 0.025f;
	public Sprite rpmSprite;
    public Text timerLabel, speedLabel, gearLabel, rpmLabel;
    public GameObject leftSteerBtn, rightSteerBtn;


    /// <summary>
    /// NewControls and OldControls are the two button layouts that changecontrols and the
    /// conversation methods show and hide as groups.
    /// </summary>
    public GameObject[] NewControls;
	public GameObject[] OldControls;
    public UnityEngine.UI.Button ConversationCancelButton, OfferDanceBtn, OfferDrinkBtn;
    public Image DialogueBg;
    public Text DialogueText;
    public Image PlayerOn, PlayerOff, PedestarianOn, PedestarianOff;
    public Text coinText;

    public GameObject respawnButton;

    private bool respawnButtonEnabled = false;
    IEnumerator respawnButtonCoroutine;

    /// <summary>
    /// Set by ShowVehicleBuyPopup and read by OnBuyVehicleClicked, so the popup must be shown
    /// before a buy click is handled.
    /// </summary>
    CarForSale vehicleBuyCaller;

    public static bool isAttack = false;
    public GameObject startTalkBtn;
    /// <summary>
    /// Kept across calls to EnableStartTalkBtn that pass no pedestrian, so a later talk click still
    /// reaches the last one given.
    /// </summary>
    private GameObject currentPedestrian;
    public GameObject punchBtn;

    /// <summary>
    /// Flags a level start for AdsManager and applies the current layout again each time the HUD is
    /// enabled.
    /// </summary>
    public void OnEnable()
    {
        SingeltonBase<AdsManager>.Instance.isLevelStart = true;
        changecontrols ();
    }

    public void OnDisable()
    {
        changecontrols ();
    }

    void Start () 
	{
        if (SitButtonRoot) {
			SitButtonRoot.SetActive(false);
		}
		UpdateCoinText ();
		// This only creates the enumerator. Nothing runs until ShowRespawnButton starts a new one.
		respawnButtonCoroutine = RespawnButtonCoroutine ();
		if (UserPrefs.isMusic) {
			SingeltonBase<SoundManager>.Instance.GetComponent<AudioSource>().mute = false;
			SingeltonBase<SoundManager>.Instance.GetComponent<AudioSource>().enabled = true;
			SingeltonBase<SoundManager>.Instance.GetComponent<AudioSource>().Play();
		}
		
		// Clears input state that may be left over from an earlier HUD instance, because these
		// fields are static.
		isBrakePressed  = false;
		isReverse= false;
		isAccel = false;
		isLeft = false;
		isRight = false;
		steerPressedTime = 0;
		accelPressedTime = 0;
		brakePressedTime = 0;
		// Registers this HUD object with SubMenusManager.
		SingeltonBase<SubMenusManager>.Instance.SetHud (this.gameObject);
        changecontrols();
    }

	public void UpdateCoinText()
	{
		if (coinText) {
			// Shows the balance with a dollar prefix. For example, 250 coins is shown as "$250".
			coinText.text = "$" + UserPrefs.totalCoins;
		}
	}
    void OnDestroy()
    {
        if (soundManagerAudio)
        {
            soundManagerAudio.volume *= 2;
        }
    }

    /// <summary>
    /// Turns the held-button flags into the values that other code reads. Each call adds one factor
    /// step, and setting timeScale to 0 in onClickPauseButton stops these calls.
    /// </summary>
    void FixedUpdate () 
	{
		time += Time.deltaTime;
        if (timerLabel)
            timerLabel.text = string.Format("{0:0} : {1:00}", Mathf.Floor(time / 60), Mathf.Floor(time%60));
        // In button-steering mode the value grows by 0.025 per step for as long as a side is held.
        // Left takes priority if both are held. Releasing a side resets the value to 0 in
        // onPressTurnLeft or onPressTurnRight.
        if (UserPrefs.accelerometerFactor == 2) {
			if(isLeft){
				steerPressedTime -= (factor);
			}else if(isRight){
				steerPressedTime += (factor);
			}
		}
		if (UserPrefs.accelerometerFactor == 0) 
		{
			// In wheel mode the wheel's input replaces the value on every step.
			steerPressedTime = steeringWheel.GetInput ();
		}    
		if (UserPrefs.accelerometerFactor == 1) 
		{
			// In tilt mode there is a dead zone. The value changes only when the absolute value of
			// x is above 0.2. For example, x = 0.3 gives 0.45, while x = 0.1 keeps the previous
			// value.
			if (Input.acceleration.x * 2f < -0.4f || Input.acceleration.x * 2f > 0.4f) 
			{
				steerPressedTime = Input.acceleration.x * (1.5f);
			}
		} 
		// Accelerate takes priority over reverse, and the other value is zeroed, so at most one of
		// the two is nonzero.
		if(isAccel){
			accelPressedTime = factor + accelPressedTime;
			reversePressedTime = 0;
		}else if(isReverse){
			reversePressedTime = factor + reversePressedTime;
			accelPressedTime = 0;
		}else{
			accelPressedTime = 0;
			reversePressedTime = 0;
		}
		// This runs after the ramps, so a held brake keeps both values at 0 on every step.
		if(isBrakePressed){
			accelPressedTime = 0;
			reversePressedTime = 0;
		}
	}
	public void onClickHorn()
    {
    }
	// Click sub menu.
	public void onClickPauseButton()
	{
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
		isPaused = true;
		Time.timeScale = 0;
		SingeltonBase<GameManager>.Instance.ChangeState (GameManager.SoundState.BUTTONCLICKSOUND, GameManager.GameState.PAUSED);
	}
	public void onClickCameraButton(){
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
	}
	/// <summary>
	/// Clears both flags first, then sends the pedal to accelerate or to reverse depending on
	/// isBackDrive. Releasing the pedal leaves both flags false.
	/// </summary>
	public void onPressAccelerateForward(bool isDown){
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
		isAccel = false;
		isReverse = false;
		if(!isBackDrive){
			isAccel = isDown;
		}else{
			isReverse = isDown;
		}
		if(isDown){
		}else{
			if(soundChanged){
				soundManagerAudio.volume =soundManagerAudio.volume*4;
				soundChanged = false;
			}
		}
		Debug.Log ("onPressAccelerateForward "+isDown);
	}
	/// <summary>
	/// Pressing the brake zeroes only the forward value here. FixedUpdate zeroes both values for as
	/// long as the brake is held.
	/// </summary>
	public void onPressBrake(bool isDown){
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
		isBrakePressed = isDown;
		if(isDown){
			accelPressedTime = 0;
		}
	}

	public void onClickFwdDrive(){
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
		// onClickFwdDrive sets isBackDrive to false and onClickRwdDrive sets it to true. The
		// forward pedal reverses only while isBackDrive is true.
		isBackDrive = false;
	}
	public void onClickRwdDrive(){
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
		isBackDrive = true;
	}
	public void onPressTurnLeft(bool isDown){
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
		// Releasing a side snaps steerPressedTime back to 0 in every mode, including wheel and
		// tilt.
		isLeft = isDown;
		if(!isDown){
			steerPressedTime = 0;
		}
	}
	public void onPressTurnRight(bool isDown){
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
		isRight = isDown;
		if(!isDown){
			steerPressedTime = 0;
		}
	}
	public void onPressRespawn(bool isDown){
		if (SingeltonBase<GameManager>.Instance.GetCurrentGameState () != GameManager.GameState.GAMEPLAY) {
			return;
		}
	}

    /// <summary>
    /// Each call applies a layout in full from the current controlType and accelerometerFactor. Any
    /// exception is caught and ignored, so a missing reference stops the layout partway through
    /// without reporting an error.
    /// </summary>
    public void changecontrols()
    {
        try
        {
            switch (controlType)
            {
                case GoToTown.ControlType.Car:
                    // Mode 0 shows the wheel and OldControls. Mode 1 shows NewControls only. Mode
                    // 2 shows the steer buttons and OldControls. Any other value leaves the
                    // current layout as it is.
                    if (UserPrefs.accelerometerFactor == 0)
                    {
                        leftSteerBtn.SetActive(false);
                        rightSteerBtn.SetActive(false);
                        steeringWheel.gameObject.SetActive(true);
                        foreach (var t in OldControls)
                        {
                            t.SetActive(true);
                        }
                        foreach (var m in NewControls)
                        {
                            m.SetActive(false);
                        }
                    }
                    else if (UserPrefs.accelerometerFactor == 1)
                    {
                        leftSteerBtn.SetActive(false);
                        rightSteerBtn.SetActive(false);
                        steeringWheel.gameObject.SetActive(false);
                        foreach (var t in OldControls)
                        {
                            t.SetActive(false);
                        }
                        foreach (var m in NewControls)
                        {
                            m.SetActive(true);
                        }
                        steeringWheel.gameObject.SetActive(false);
                    }
                    else if (UserPrefs.accelerometerFactor == 2)
                    {
                        leftSteerBtn.SetActive(true);
                        rightSteerBtn.SetActive(true);
                        steeringWheel.gameObject.SetActive(false);
                        foreach (var t in OldControls)
                        {
                            t.SetActive(true);
                        }
                        foreach (var t in NewControls)
                        {
                            t.SetActive(false);
                        }
                        steeringWheel.gameObject.SetActive(false);
                    }
                    break;
                // On foot, every driving control is hidden.
                case GoToTown.ControlType.Person:
                    leftSteerBtn.SetActive(false);
                    rightSteerBtn.SetActive(false);
                    steeringWheel.gameObject.SetActive(false);
                    foreach (var t in OldControls)
                    {
                        t.SetActive(false);
                    }
                    foreach (var t in NewControls)
                    {
                        t.SetActive(false);
                    }
                    break;
            }
        }
        catch (Exception) { }
      
    }

	public void OnParkingComplete()
	{
	}

	/// <summary>
	/// EnterButtonSprite, stopButtonSprite and ExitButtonSprite each leave exactly one of getInCar
	/// and getOutCar visible, or neither, and skip any that are unassigned.
	/// </summary>
	public void EnterButtonSprite()
	{
		if (getInCar) 
		{
			getInCar.SetActive(true);
		}
		if (getOutCar) 
		{
			getOutCar.SetActive(false);
		}
	}

	public void stopButtonSprite()
	{
		if (getInCar) 
		{
			getInCar.SetActive(false);
		}
		if (getOutCar) 
		{
			getOutCar.SetActive(false);
		}
	}

	public void ExitButtonSprite()
	{
		if (getInCar) 
		{
			getInCar.SetActive(false);
		}
		if (getOutCar) 
		{
			getOutCar.SetActive(true);
		}
	}

	/// <summary>
	/// switchableObjects and NewControls are always set to opposite states.
	/// </summary>
	public void ToggleSwitchableObjects(bool check)
	{
		foreach (GameObject newControls in switchableObjects) {
			newControls.SetActive(check);
		}
		foreach (GameObject newControls in NewControls) {
			newControls.SetActive(!check);
		}
	}
	public void ToggleSitButton()
	{

		if (GoToTown.ManagerOperations.instance.player) 
		{
			if (GoToTown.ManagerOperations.instance.player.carControl) 
			{
				// Stores the car index as a 1-based value. For example, carIndex 0 becomes
				// currentVehicle 1. A player with both a car and a bike control gets both
				// SitButtonPressed calls.
				UserPrefs.currentVehicle = GoToTown.ManagerOperations.instance.player.carControl.carIndex + 1;
				GoToTown.ManagerOperations.instance.player.SitButtonPressed(false);
			}
			if (GoToTown.ManagerOperations.instance.player.bikeControl) 
			{
				GoToTown.ManagerOperations.instance.player.SitButtonPressed(true);
			}
		}
	}

    public void UpdateControls(GoToTown.ControlType newControlType)
    {
        controlType = newControlType;
        changecontrols();
    }

	public void ToggleButtonForSit(GoToTown.PersonMode person)
	{

	}

	/// <summary>
	/// Exactly 0 hides the bar's parent object, and any other value shows it. The fill is set in
	/// both cases.
	/// </summary>
	public void SetCurrentHealth(float newHealth)
	{
		if (newHealth == 0) 
		{
			healthBar.transform.parent.gameObject.SetActive(false);
		} 
		else 
		{
			healthBar.transform.parent.gameObject.SetActive(true);
		}
		healthBar.fillAmount = newHealth;
	}

	public void SetCurrentArmor(float newArmor)
	{
	
	}
	
	/// <summary>
	/// Because health is set to 0, resetting also hides the health bar.
	/// </summary>
	public void ResetHealthAndArmor()
	{
		SetCurrentArmor(0);
		SetCurrentHealth(0);
	}
	
	/// <summary>
	/// Hides the button, then resets the player's vehicle through ManagerOperations when it exists,
	/// and otherwise repositions the car through StuntsManager.
	/// </summary>
	public void OnRespawnButtonPressed()
	{
		respawnButton.SetActive(false);
		if (GoToTown.ManagerOperations.instance) 
		{
			GoToTown.ManagerOperations.instance.player.ResetVehicle();
		}
		else if (StuntsManager.instance) 
		{
			StuntsManager.instance.RepositionPlayerCar();

		}
	}
	
	public void ShowRespawnButton()
	{
		// Returns early while the button is already showing, so its 2-second window is not
		// restarted by repeated calls.
		if (respawnButton.activeSelf) 
		{
			return;
		}
		// A finished IEnumerator cannot be run again, so a new one is created each time.
		respawnButtonCoroutine = RespawnButtonCoroutine ();
		StartCoroutine (respawnButtonCoroutine);
	}
	
	/// <summary>
	/// WaitForSeconds counts scaled time, so the button stays on screen while the game is paused.
	/// </summary>
	public IEnumerator RespawnButtonCoroutine()
	{
		respawnButton.SetActive (true);
		respawnButtonEnabled = true;
		yield return new WaitForSeconds (2);
		respawnButton.SetActive (false);
		respawnButtonEnabled = false;
	}

	/// <summary>
	/// With enable true, this enters the car at once through the click handler. With false it does
	/// nothing.
	/// </summary>
	public void EnableEnterTrafficCarButton(EnterTrafficCar _car,bool enable = true)
	{
		if (enable) 
		{
            OnClickEnterTrafficCarButton (_car);
		}
	}
    public void OnClickEnterTrafficCarButton(EnterTrafficCar _car)
    {
        Debug.LogError("OnClickEnterTrafficCarButton :");
        _car.GetInCarHandling();
    }
	public void EnableExitTrafficCarButton(EnterTrafficCar _car, bool enable = true)
	{
		if (enable) 
		{
            OnClickExitTrafficCarButton (_car);
		}
       
    }
    public void OnClickExitTrafficCarButton(EnterTrafficCar _car)
    {
       Debug.LogError("OnClickExitTrafficCarButton :");
    }

	public void EnableTrafficCarControls(bool enable = true)
	{
		Debug.LogError("EnableTrafficCarControls :" + enable);
	}

	/// <summary>
	/// Blocks user control until buy or cancel is clicked, then loads the popup prefab from
	/// Resources. The prompt reads, for example, "Do you want to purchase X for $ 500".
	/// </summary>
	public void ShowVehicleBuyPopup(CarForSale carSeller)
	{
		Constants.userCanControl = false;
		vehicleBuyCaller = carSeller;
        GameObject obj = Instantiate(Resources.Load("MenusNew/SubMenusNew/BuyVehicle"))as GameObject;
        BuyVehicle carBuyer = obj.GetComponent<BuyVehicle>();
        carBuyer.UpdateText("Do you want to purchase " + vehicleBuyCaller.carStats.name + " for $ " + carSeller.carStats.price);

    }
    public void OnBuyVehicleClicked()
    {
        Constants.userCanControl = true;
        // A balance equal to the price buys the car. Control is given back before the check on
        // both paths.
        if (UserPrefs.totalCoins >= vehicleBuyCaller.carStats.price)
		{
			// The price is passed to AddCoins as a negative amount, and the label is refreshed
			// right after so it shows the new balance.
			SingeltonBase<GameManager>.Instance.AddCoins (-vehicleBuyCaller.carStats.price);
			UpdateCoinText ();
            vehicleBuyCaller.VehiclePurchaseSuccessful();
        }
        else
        {
            SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.OUTOFCOINS);
        }

    }
    public void OnCancelVehicleClicked()
    {
        Constants.userCanControl = true;
    }
	/// <summary>
	/// isAttack stays true from the press until OnDeSelectPunch, so other code sees a held punch.
	/// </summary>
	public void OnClickPunch()
	{
		isAttack = true;
	}

	public void OnDeSelectPunch()
	{
		isAttack = false;
	}


    /// <summary>
    /// status sets whether the talk button is visible. A null pedestrian leaves currentPedestrian
    /// unchanged.
    /// </summary>
    public void EnableStartTalkBtn(bool status, GameObject _pedestrian = null)
    {
        if (_pedestrian != null) 
        {
            currentPedestrian = _pedestrian;
        }
        startTalkBtn.SetActive(status);
    }

    /// <summary>
    /// Does nothing when no pedestrian has been stored. Otherwise it stops that pedestrian and
    /// hides the punch button.
    /// </summary>
    public void OnClickStartTalktoPedestrian()
    {
        if (currentPedestrian != null) 
        {
            currentPedestrian.GetComponent<PedestrianTalkTrigger>().StopPedestrian();
            punchBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the player and pedestrian for the later dialogue handlers, hides all driving
    /// controls, and shows the opening line with only the dance offer and cancel buttons.
    /// </summary>
    public void StartConversationWithPedestarian(GameObject pedestarian, GameObject player)
    {
        Player = player;
        Pedestarian = pedestarian;
        EnableStartTalkBtn(false);
        foreach (var t in OldControls)
        {
            t.SetActive(false);
        }
        foreach (var t in NewControls)
        {
            t.SetActive(false);
        }
        DialogueText.gameObject.SetActive(true);
        DialogueBg.gameObject.SetActive(true);
        PlayerOn.gameObject.SetActive(true);
        DialogueText.text = "Hye, Lets go out for Lunch.";
        OfferDanceBtn.gameObject.SetActive(true);
        ConversationCancelButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows every control in both OldControls and NewControls, whatever the steering mode.
    /// Pedestarian must have been set by StartConversationWithPedestarian before this runs.
    /// </summary>
    public void OnClickCancelConversationButton()
    {
        foreach (var t in OldControls)
        {
            t.SetActive(true);
        }
        foreach (var t in NewControls)
        {
            t.SetActive(true);
        }
        DialogueText.gameObject.SetActive(false);
        DialogueBg.gameObject.SetActive(false);
        OfferDanceBtn.gameObject.SetActive(false);
        OfferDrinkBtn.gameObject.SetActive(false);
        ConversationCancelButton.gameObject.SetActive(false);
        PlayerOn.gameObject.SetActive(false);
        PedestarianOn.gameObject.SetActive(false);
        punchBtn.SetActive(true);
        EnableStartTalkBtn(false);
        Pedestarian.GetComponent<PedestrianTalkTrigger>().DisableTalkForAWhile();
    }

    /// <summary>
    /// Counts drink offers in the cycle 0, 1, 2. At 0 and 1 the offer is accepted and at 2 it is
    /// refused, then the count wraps back to 0.
    /// </summary>
    int choice = 0;
     public void OnClickOfferDrinkBtn()
    {
        PlayerOn.gameObject.SetActive(false);
        PedestarianOn.gameObject.SetActive(true);
        OfferDanceBtn.gameObject.SetActive(false);
        OfferDrinkBtn.gameObject.SetActive(false);
        ConversationCancelButton.gameObject.SetActive(false);
        EnableStartTalkBtn(false);
        Pedestarian.GetComponent<PedestrianTalkTrigger>().DisableTalkForAWhile();
        if (choice < 2)
        {
            DialogueText.text = "Ok, Let's Go.";
            GTT_TriggerManager.instance.enablepedistarian(Pedestarian);
            // The lunch task ends 600 seconds after the current Time.time.
            Constants.endTimeForActiveTask = Time.time + 600;
            Constants.isTaskAssigned = true;
            Constants.currentTask = TaskName.PedestrianToLunch;
            // On acceptance the dialogue closes at once. A refusal stays on screen for 2 seconds
            // through EndConvo.
            OnClickCancelConversationButton();

            UserPrefs.isWithPedistrian = true;
            UserPrefs.Save();
            GTT_TriggerManager.instance.ResetTriggers();
        }
        else
        {
            DialogueText.text = "Sorry, I am getting late from work!";
            StartCoroutine(EndConvo());
        }

        choice++;
        choice = choice % 3;
    }
    public void OnClickOfferDanceBtn()
    {
        PlayerOn.gameObject.SetActive(false);
        PedestarianOn.gameObject.SetActive(true);
        var value = new System.Random();
        // Next(0, 2) returns 0 or 1, so each dance offer has an even chance of acceptance. Both
        // outcomes close the dialogue after 2 seconds.
        int random = value.Next(0, 2);
        OfferDanceBtn.gameObject.SetActive(false);
        OfferDrinkBtn.gameObject.SetActive(false);
        ConversationCancelButton.gameObject.SetActive(false);
        EnableStartTalkBtn(false);
        Pedestarian.GetComponent<PedestrianTalkTrigger>().DisableTalkForAWhile();
        if (random == 0)
        {
            DialogueText.text = "Ok, Let's Go.";
            GTT_TriggerManager.instance.enablepedistarian(Pedestarian);
            Constants.endTimeForActiveTask = Time.time + 600;
            Constants.isTaskAssigned = true;
            Constants.currentTask = TaskName.PedestrianToLunch;
            StartCoroutine(EndConvo());

            UserPrefs.isWithPedistrian = true;
            UserPrefs.Save();
            GTT_TriggerManager.instance.ResetTriggers();
        }
        else if (random == 1)
        {
            DialogueText.text = "Sorry, I am getting late from work!";
            StartCoroutine(EndConvo());
        }
    }

    /// <summary>
    /// Waits 2 seconds of scaled time, then tears down the dialogue the same way the cancel button
    /// does.
    /// </summary>
    IEnumerator EndConvo()
    {
         yield return new WaitForSeconds(2);
         OnClickCancelConversationButton();
    }

    public void SwitchMap()
    {
        Map.MapHandler.instance.SwitchMap();
    }

}
