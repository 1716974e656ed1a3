/*
 * Runs a 3D garage screen that shows one car at a time on a moving track diorama, with an orbiting
 * camera, left and right arrows to step between cars, and a screen wipe that hides each cut.
 * AwakeManual lays out one anchor per car and parks the camera rig; Transition prepares quality,
 * fog and the shared 3D display on entry, creates vehicles on later entry frames, aims the camera,
 * and tears it all down on exit. While fully active, UpdateManual turns arrow clicks into a new
 * m_selectedVehicleIndex and restarts m_camSmoothT at 0. UpdateCameraDrag then drives
 * UpdateCutTransition and BeAtPos until m_camSmoothT reaches 1, after which touch drags spin and
 * raise the camera. m_carTypes, m_vehicles and m_placeableVehicles are indexed in parallel by
 * vehicle index, and garages hand one 3D display and particle object between them through the
 * Get...Instance and Get...Ref pairs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public abstract class rcModeGarage : rcModeBase {
  //------------------
  [Serializable]
  public class CameraPosition
  {
    /// <summary>
    /// zoom is the camera's distance behind its pivot, applied as local z = -zoom, so the default
    /// of 5 puts the camera 5 units back.
    /// </summary>
    public CameraPosition() { zoom = 5; }
    /// <summary>
    /// Every field is a value type, so changing the copy later leaves the source preset untouched.
    /// </summary>
    public CameraPosition(CameraPosition cloneThis)
    {
      yRotation = cloneThis.yRotation;
      yPosition = cloneThis.yPosition;
      zoom = cloneThis.zoom;
      lookAtOffset = cloneThis.lookAtOffset;
      roll = cloneThis.roll;
    }
    //------------------
    public float yRotation;
    public float yPosition;
    public Vector3 lookAtOffset;
    public float roll;
    public float zoom = 5;
  }

  //------------------
  // Fields that don't directly relate to Game Logic
  [HideInInspector]
  public CameraPosition[] cameraStartingPositions;
  /// <summary>
  /// Until ChangeChosenCameraPosition picks a preset this falls back to 5, the same default as a
  /// new CameraPosition.
  /// </summary>
  public float zoom { get { if (chosenCamPos == null) return 5; return chosenCamPos.zoom; } }
  /// <summary>
  /// Multiplies the base ground texture scroll of -0.000175 per frame in UpdateCameraDrag.
  /// </summary>
  public float effectsSpeedAdjust = 1.0f;
  /// <summary>
  /// Multiplies the result of GroundSpeedAdjustment.
  /// </summary>
  public float gameplaySpeedAdjust = 1.0f;
  public Camera m_GameCamera;
  public GameObject carSelectionAreaMarker;
  public GameObject geometryRoot;
  public GameObject screenWipe;
  public GameObject sceneryPrefab;
  public GameObject car3DDisplayPrefab;
  public GameObject generalParticlesPrefab;
  public rcGarage_CarParticleLoader carParticlesPrefab;
  public rcGarage_3DStatDisplay statDisplay;
  public GameObject placeablePrefab;
  public UIButton m_LeftArrow;
  public UIButton m_RightArrow;
  public float groundSpeedAdjustmentFactor = 0.075f;
  public float anchorStickiness = 0.5f;
  protected bool canInteractWithCar = true;
  /// <summary>
  /// Presets ChangeChosenCameraPosition skips while m_doAutoScroll is set.
  /// </summary>
  protected int[] m_cameraIndicesToExcludeFromAutoScroll = new int[] { 1, 4, 5, };
  //------------------
  // Fields that are used during game logic relating to the camera
  protected float m_camSmoothT = 0.0f;
  protected int cameraStartIndex = 0;
  private GameObject car3DDisplayRef;
  private GameObject generalParticlesRef;
  private rcGarage_CarParticleLoader carParticlesRef;
  //------------------
  // Fields that are used during game logic relating to vehicles
  protected int m_totalVehicleNumber = 0;
  /// <summary>
  /// -1 means nothing is selected; setupGarage sets a start index, and createVehicles forces 0 on
  /// entry if it is still -1.
  /// </summary>
  protected int m_selectedVehicleIndex = -1;
  /// <summary>
  /// The car actually under the camera. It lags m_selectedVehicleIndex until BeAtPos swaps halfway
  /// through a cut, and UpdateManual moves the track garage here.
  /// </summary>
  private int m_currentlyDisplayedVehicleIndex = 0;
  /// <summary>
  /// Origin of the current cut; UpdateCutTransition leaves the scenery at this car until halfway,
  /// and BeAtPos compares it with the new index to choose the slide direction.
  /// </summary>
  protected int m_previousSelectedVehicleIndex = 0;
  //------------------
  // Fields that are used during game logic
  protected bool m_initialised;
  protected bool m_carChanged;
  protected bool m_createdVehicles;
  protected bool goodTouchLastTick = false;
  protected bool selectedButton = false;
  protected bool firstLoad = true;
  /// <summary>
  /// Pixel position of the touch from the previous frame; it is only read once goodTouchLastTick is
  /// true, so a touch has been recorded first.
  /// </summary>
  protected Vector3 touchLastUpdate = new Vector3(-1, -1);
  protected rcInputManager.TouchArea touchArea;
  protected bool loadAllCars = false;
  protected bool useUserPaintJob = false;
  protected bool m_doAutoScroll = false;
  protected bool m_autoScrollLeft = true;
  public  bool usingCorner = false;
  protected float m_pauseTimeInbetweenAutoScroll = 1.75f;
  protected bool isZalneRenCar = false;
  [HideInInspector]
  public bool display3DLoaded = false;
  [HideInInspector]
  public bool carParticlesLoaded = false;
  [HideInInspector]
  public bool generalParticlesLoaded = false;
  private bool initialisedCamera = false;
  private bool firstCarFocused = false;
  /// <summary>
  /// One-shot latches reset while m_camSmoothT is under 0.5, so the halfway swap work runs once per
  /// cut.
  /// </summary>
  private bool screenWipeSwapped = false;
  private bool beAtSwapped = false;
  private bool doingTransition = false;
  /// <summary>
  /// Set on entry and after each cut. UpdateCutTransition clears it, and UpdateCameraDrag uses the
  /// cleared state to run exactly one forced UpdateCutTransition(true) frame once a cut reaches 1.
  /// </summary>
  private bool m_forcedCutTransitionToCorrectPos = false;
  /// <summary>
  /// Degrees of yaw added to the camera pivot every frame in UpdateCameraDrag.
  /// </summary>
  private float yAxisRotationalVelocity = 0.0f;
  /// <summary>
  /// FindObjectsOfType also returns this garage, so lookups filter with != this.
  /// </summary>
  private rcModeGarage[] otherGarages;

  // Constants
  private int m_sposnsorPopupID = 1;

  /// <summary>
  /// Resting local x of the wipe; cuts move it from +screenWipeStart to -screenWipeStart, or the
  /// reverse, and back to rest.
  /// </summary>
  private float screenWipeStart;
  private Vector3 lastLookAtPoint = Vector3.zero;
  private Vector3 lastBeAtPoint = Vector3.zero;
  /// <summary>
  /// Maps vehicle index to the car id given to GetCarWithID; the indexer is used directly, so the
  /// selected index needs an entry.
  /// </summary>
  protected Dictionary<int, int> m_carsDictionary = new Dictionary<int, int>();
  /// <summary>
  /// These three lists share one index per car: description, anchor and spawned vehicle (null until
  /// created).
  /// </summary>
  protected List<rcVehicleFactory.CarDescription> m_carTypes = new List<rcVehicleFactory.CarDescription>();
  protected List<rcPlaceable_Vehicle> m_placeableVehicles = new List<rcPlaceable_Vehicle>();
  protected List<rcVehicleSimple> m_vehicles = new List<rcVehicleSimple>();
  /// <summary>
  /// Filled in createVehicles and emptied in destroyVehicles, so it only holds vehicles that
  /// currently exist.
  /// </summary>
  protected Dictionary<rcVehicleSimple, rcVehicleFactory.eCarType> m_carsToCarType = new Dictionary<rcVehicleSimple, rcVehicleFactory.eCarType>();
  private float m_cameraOffset;
  /// <summary>
  /// Saved on the first entry frame and restored when the exit transition finishes.
  /// </summary>
  private int origMasterTextureLimit;
  protected rcFogSetter previousFogSetter = null;
  /// <summary>
  /// These car ids are reset to -1 on every entry.
  /// </summary>
  protected int loanOfferCarId = -1;
  protected int buyCarForCashId = -1;
  protected int buyCarId = -1;
  protected int gotoCarId = -1;
  private string m_originalStatsSponsor;
  private string m_localisedChangeSponsor;
  private string m_localisedChangeSponsorBtn;
  protected CameraPosition chosenCamPos;

  // Button Pulse Props
  private bool m_pulseBtnUp = false;
  private float m_maxBtnScale = 1.1f;
  private float m_minBtnScale = 0.9f;
  private float m_pulseBtnSpeed = 0.005f;
  protected float m_garageTimeScale { get; private set; }

  // Runs Once
  public override void AwakeManual() {
    // Set before the base call runs.
    hasTrackGarage = true;

    base.AwakeManual();

    // Order matters: setupGarage sets m_selectedVehicleIndex and loadPlaceableVehicles fills the
    // anchors that the camera lookup below indexes with it.
    setupGarage();
    loadPlaceableVehicles();
    resetButons();
    touchArea = gameController.InputManager.RegTouchArea();

    // Move Camera ot Right Position
    Vector3 storedCameraWorldPos = m_GameCamera.transform.position;
    // Moving the parent would drag the camera with it, so its world position is restored, then
    // replaced with a fixed 5 units behind the pivot.
    m_GameCamera.transform.parent.position = m_placeableVehicles[m_selectedVehicleIndex].transform.position;
    m_GameCamera.transform.position = storedCameraWorldPos;
    m_GameCamera.transform.localPosition = new Vector3(0, 0, -5);

    screenWipeStart = screenWipe.transform.localPosition.x;

    // The list is collected once here, so garages created later are not seen by the shared-object
    // lookups.
    otherGarages = FindObjectsOfType<rcModeGarage>();
  }

  /// <summary>
  /// Used by the left arrow and by auto-scroll. Leaving the last car re-enables the right arrow
  /// (enableButton(false)).
  /// </summary>
  protected void selectLeftButton()
  {
    m_previousSelectedVehicleIndex = m_selectedVehicleIndex;

    rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CAR_SWOOSH");

    if (m_selectedVehicleIndex == m_totalVehicleNumber - 1)
    {
      enableButton(false);
    }
    m_selectedVehicleIndex--;
    if (!loadAllCars)
    {
      // With loadAllCars off only the newly selected slot is built; the others are destroyed by
      // UpdateCameraDrag when the cut ends.
      createVehicles(!loadAllCars, false);
    }
    m_carChanged = true;
    selectedButton = true;
  }

  /// <summary>
  /// Mirror of selectLeftButton: leaving car 0 re-enables the left arrow.
  /// </summary>
  protected void selectRightButton()
  {
    m_previousSelectedVehicleIndex = m_selectedVehicleIndex;

    rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CAR_SWOOSH");

    if (m_selectedVehicleIndex == 0)
    {
      enableButton(true);
    }
    m_selectedVehicleIndex++;
    if (!loadAllCars)
    {
      createVehicles(!loadAllCars, false);
    }
    m_carChanged = true;
    selectedButton = true;
  }

  public override void UpdateManual(float zRealDT, float zDT)
  {
    // When not fully active, only the auto transition, cubemap, shadow and track garage updates
    // run.
    base.UpdateManual(zRealDT, zDT);
    if (FullyActive)
    {
      pulseArrowButtons();

      // An open popup blocks all other input, and the early return also skips the cubemap, shadow
      // and track garage updates this frame.
      if (commonScreenUI.PopupWindowActive)
      {
        if (commonScreenUI.PopupWindowFullyActive && commonScreenUI.PopupWindowID == m_sposnsorPopupID)
        {
          // On the sponsor popup's single button this passes StaffMemberID 2 across to the staff
          // hire screen and moves there.
          if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
          {
            commonScreenUI.DismissPopupWindow();
            gameController.AddCrossData("StaffMemberID", 2);
            StartAutoTrans(Mode.Screen_Hire_StaffMember);
          }
        }
        return;
      }

      DoCommonButtons();
      if (m_initialised) {
        UpdateCameraDrag();
      }

      // Kept to detect whether either arrow changed the selection this frame.
      int origSelectedVehicle = m_selectedVehicleIndex;
      if (!commonScreenUI.PopupWindowActive && !commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen) {
        if (m_selectedVehicleIndex > 0)
        {
          if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Left))
          {
            // Clicks are only taken when no cut is running.
            if (m_camSmoothT >= 1.0f || m_camSmoothT == 0.0f)
            {
              selectLeftButton();
            }
          }
        }
        else
        {
          // At the first car the left arrow is disabled each frame; the else at 241 does the same
          // for the right arrow at the last car.
          disableButton(true);
        }

        if (m_selectedVehicleIndex < (m_totalVehicleNumber-1))
        {
          if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Right)) {
            if (m_camSmoothT >= 1.0f || m_camSmoothT == 0.0f) {
              selectRightButton();
            }
          }
        }
        else
        {
          disableButton(false);
        }
      }

      // A new selection restarts the cut. The origin is only replaced if the previous cut had
      // finished.
      if (origSelectedVehicle != m_selectedVehicleIndex) {
        if (m_camSmoothT >= 1) {
          m_previousSelectedVehicleIndex = origSelectedVehicle;
        }
        m_camSmoothT = 0;
      }
      if (m_camSmoothT < 1) {
        // Doubling zDT makes a cut last 0.5 s of scaled time, e.g. 30 frames at 60 fps. The last
        // step can overshoot 1, so readers test >= 1.
        m_camSmoothT += zDT * 2;
      }
    }
    else
    {
      RunAutoTrans(zRealDT);
    }

    // Update Cubemap Only Once
    bool cubemapUpdated = false;
    // Only the first non-null vehicle refreshes the cubemap each frame, while every vehicle
    // updates its shadow.
    if (m_vehicles.Count != 0) {
      foreach (rcVehicleSimple vehicle in m_vehicles) {
        if (vehicle != null) {
          if (!cubemapUpdated) {
            cubemapUpdated = true;
            vehicle.UpdateCubemap(gameController);
          }
          vehicle.UpdateShadow(gameController.ShadowLightDir);
        }
      }
    }

    if ((gameController.TrackGarage != null) && (m_initialised))
    {
      // Follows the displayed car rather than the selected one, so the scenery jumps only at the
      // halfway swap.
      gameController.TrackGarage.goRoot.transform.position = m_placeableVehicles[m_currentlyDisplayedVehicleIndex].transform.position;
    }

  }

  /// <summary>
  /// Hands the object over: the caller takes it, and this garage forgets it and stops advertising
  /// it, so its exit code will not destroy it.
  /// </summary>
  public GameObject GetGeneralParticleRef() {
    GameObject storage = generalParticlesRef;
    generalParticlesRef = null;
    generalParticlesLoaded = false;
    return storage;
  }

  public rcGarage_CarParticleLoader GetCarParticlesRef() {
    rcGarage_CarParticleLoader storage = carParticlesRef;
    carParticlesRef = null;
    carParticlesLoaded = false;
    return storage;
  }

  public GameObject Get3DDisplayRef() {
    GameObject storage = car3DDisplayRef;
    car3DDisplayRef = null;
    display3DLoaded = false;
    return storage;
  }

  /// <summary>
  /// Linear scan of the short exclusion list.
  /// </summary>
  private bool canUseCameraIndexForAutoScroll(int zIndex)
  {
    for (int i = 0; i < m_cameraIndicesToExcludeFromAutoScroll.Length; ++i)
    {
      int indexToCheck = m_cameraIndicesToExcludeFromAutoScroll[i];
      if (indexToCheck == zIndex) { return false;  }
    }
    return true;
  }

  /// <summary>
  /// Applies a preset: yaw on the pivot, camera height and -zoom. newIndex must lie inside
  /// cameraStartingPositions.
  /// </summary>
  public void ChangeChosenCameraPosition(int newIndex)
  {
    cameraStartIndex = newIndex;
    if (m_doAutoScroll)
    {
      // While auto-scrolling, excluded presets are skipped forward with wrap-around. For example,
      // 4 becomes 6 with the default exclusions and at least 7 presets, and with exactly 6 presets
      // 5 wraps to 0.
      while (!canUseCameraIndexForAutoScroll(cameraStartIndex))
      {
        cameraStartIndex++;
        if (cameraStartIndex >= cameraStartingPositions.Length) { cameraStartIndex = 0; }
      }
    }
    chosenCamPos = cameraStartingPositions[cameraStartIndex];
    m_GameCamera.transform.parent.localRotation = Quaternion.Euler(0, chosenCamPos.yRotation, 0);
    m_GameCamera.transform.localPosition = new Vector3(0, chosenCamPos.yPosition, -zoom);
  }

  public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
  {
    base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
    // A positive direction means this mode is being entered; otherwise it is being left.
    if (zDirection > 0)
    {
      if (zFirstFrame)
      {
        origMasterTextureLimit = QualitySettings.masterTextureLimit;
        // A limit of 0 loads full-resolution textures while the garage is shown.
        QualitySettings.masterTextureLimit = 0;
        loanOfferCarId = -1;
        buyCarForCashId = -1;
        isZalneRenCar = false;
        buyCarId = -1;
        gotoCarId = -1;
        m_doAutoScroll = false;
        m_forcedCutTransitionToCorrectPos = true;
        resetButons();
        setupBtnPulse();
        for (int i = 0; i < transform.childCount; i++)
        {
          transform.GetChild(i).gameObject.SetActive(true);
        }
        modeGameObjectsContainer.gameObject.SetActive(true);

        gameController.GameCamera = modeGameCamera;

        commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
        touchArea.Enable(true);

        // The current fog settings are saved so the exit transition can restore them after the
        // diorama fog is applied.
        rcFogSetter currentDioramaFogSetter = GameObject.Find("Layer_Game/fog_setter_diorama").GetComponent<rcFogSetter>();
        if (currentDioramaFogSetter != null)
        {
          previousFogSetter = rcObjectMgr.playerSettings.currentFogSettings;
          currentDioramaFogSetter.SetConstants();
        }

        // The 3D display is borrowed from another garage if one holds it, otherwise instantiated,
        // then parented and zeroed on the car selection marker.
        if (!rcQualityController.UseLowQualityParticlesInFrontend)
        {
          car3DDisplayRef = Get3DDisplayInstance();
          car3DDisplayRef.SetActive(true);
          car3DDisplayRef.transform.parent = carSelectionAreaMarker.transform;
          car3DDisplayRef.transform.localPosition = Vector3.zero;
          car3DDisplayRef.transform.localRotation = Quaternion.identity;
        }

        m_GameCamera.transform.parent.gameObject.SetActive(true);
        // The stamina display appears only once the tutorial has reached ServiceExplanation.
        commonScreenUI.topSection.transform.FindChild("Stamina Display").gameObject.SetActive(rcTutorialController.Instance().CurrentTutorialState >= rcTutorialController.TutorialState.ServiceExplanation);

        m_garageTimeScale = 1.0f;
        Time.timeScale = m_garageTimeScale;

        // Unity's bool conversion is false for a missing or destroyed object.
        if (!!statDisplay)
        {
          statDisplay.gameObject.SetActive(true);
        }
      }
      else    // Create vehicle
      {
        // Vehicles are built on the second and later entry frames, never on the first, and only
        // once per entry thanks to m_createdVehicles.
        if (!m_createdVehicles)
        {
          loadCarTypes();
          createVehicles(!loadAllCars, true);
          m_createdVehicles = true;
          m_carChanged = true;
          // Displayed and selected start equal, so no cut runs for the first car.
          m_currentlyDisplayedVehicleIndex = m_selectedVehicleIndex;
          ActivateSelectedVehicle();
        }
      }

      if (m_createdVehicles)
      {
        if (!initialisedCamera)
        {
          if (cameraStartingPositions.Length > 0)
          {
            // The integer overload of Random.Range excludes the upper bound, so any preset can be
            // picked.
            ChangeChosenCameraPosition(UnityEngine.Random.Range(0, cameraStartingPositions.Length));
          }
          else
          {
            m_GameCamera.transform.parent.localRotation = Quaternion.Euler(0, 0, 0);
            m_GameCamera.transform.localPosition = new Vector3(0, 1.0f, -zoom);
          }
          initialisedCamera = true;
          // Input stays off until initialise confirms the user has a current car.
          m_initialised = false;
        }

        if (!firstCarFocused)
        {
          initialise();

          // The first car is focused once per entry: stats, a random preset, and particles and
          // pivot moved onto the car.
          Vector3 carPosition = m_placeableVehicles[m_selectedVehicleIndex].transform.position;
          rcVehicleFactory.eCarType carType = m_carsToCarType[m_vehicles[m_selectedVehicleIndex]];
          ChangeChosenCameraPosition(UnityEngine.Random.Range(0, cameraStartingPositions.Length));
          UpdateEffectsPositions(carPosition, carType);

          firstCarFocused = true;
        }
      }

      if (initialisedCamera && m_createdVehicles)
      {
        if (m_selectedVehicleIndex >= 0)
        {
          Vector3 pos = m_vehicles[m_selectedVehicleIndex].transform.position;
          // During the transition the camera keeps aiming at the selected car, raised by
          // LookAtYDisplacement.
          SetCameraLookAt(pos + LookAtYDisplacement());
        }
      }

      if (zDone)
      {
        // With no sponsor active, an OK popup is shown under m_sposnsorPopupID; UpdateManual
        // handles its button.
        if (!rtmGameData.Instance.user.userTeam.sponsorActive)
        {
          rcRTMOKPopupData stringHoldingWindow = new rcRTMOKPopupData(m_originalStatsSponsor, m_localisedChangeSponsor, m_localisedChangeSponsorBtn, rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
          commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, stringHoldingWindow, m_sposnsorPopupID);
        }

        if (firstLoad)
        {
          firstLoad = false;
        }

        if (m_doAutoScroll) {
          autoScrollGarage();
        }
      }
    }
    else
    {
      // On the first exit frame input and children are switched off and time scale returns to 1.
      // The mode container stays active when heading to Screen_HomeGarage.
      if (zFirstFrame)
      {
        touchArea.Enable(false);
        for (int i = 0; i < transform.childCount; i++)
        {
          transform.GetChild(i).gameObject.SetActive(false);
        }
        Time.timeScale = 1.0f;
        
        firstCarFocused = false;

        if(nextMode != Mode.Screen_HomeGarage)
        {
          modeGameObjectsContainer.gameObject.SetActive(false);
        }

        if (!!statDisplay)
        {
          statDisplay.gameObject.SetActive(false);
        }
      }

      if (zDone)
      {
        if (previousFogSetter != null)
        {
          previousFogSetter.SetConstants();
        }
        // All vehicles are destroyed and m_createdVehicles cleared, so the next entry rebuilds
        // them.
        destroyVehicles(false);
        initialisedCamera = false;

        // Shared objects are only destroyed if this garage still holds them; one handed to another
        // garage has a null reference here.
        if (carParticlesRef != null)
        {
          carParticlesRef.Unload();
          Destroy(carParticlesRef.gameObject);
        }
        carParticlesLoaded = false;
        if (car3DDisplayRef != null)
        {
          Destroy(car3DDisplayRef);
        }
        display3DLoaded = false;
        if (!!generalParticlesRef)
        {
          Destroy(generalParticlesRef);
        }
        generalParticlesLoaded = false;
        m_GameCamera.transform.parent.gameObject.SetActive(false);
        
        QualitySettings.masterTextureLimit = origMasterTextureLimit;
      }
    }
  }

  private void autoScrollGarage() {
    StartCoroutine(autoScrollGarage_Coroutine());
  }

  private IEnumerator autoScrollGarage_Coroutine() {
    // WaitForSeconds counts scaled time, so multiplying by Time.timeScale makes the pause last the
    // same real time at any scale.
    yield return new WaitForSeconds(m_pauseTimeInbetweenAutoScroll * Time.timeScale);

    while (!FullyActive) {
      yield return null;
    }

    // Runs one step fewer than the car count. With 10 cars it makes 9 moves, enough to cross every
    // car from one end.
    for (int i = m_totalVehicleNumber - 2; i >= 0; i--) {
      // Wait for them to click anything but the information button
      while (commonScreenUI.PopupWindowActive) {
        yield return null;
      }
      // Waits for the current cut to end before stepping.
      while (m_camSmoothT >= 0.0f && m_camSmoothT < 1.0f) {
        yield return null;
      }

      if (m_autoScrollLeft) {
        selectLeftButton();
      }
      else {
        selectRightButton();
      }
      // UpdateManual only restarts the cut for a change made during its own call, so a selection
      // made here must reset m_camSmoothT itself.
      m_camSmoothT = 0;

      yield return new WaitForSeconds(m_pauseTimeInbetweenAutoScroll * Time.timeScale);
    }

    // Only do the first time
    m_doAutoScroll = false;
  }

  private void setupBtnPulse() {
    m_pulseBtnUp = true;
    m_LeftArrow.transform.localScale = Vector3.one;
    m_RightArrow.transform.localScale = Vector3.one;
  }

  /// <summary>
  /// Triangle-wave pulse advanced per frame, not per second. From scale 1 going up it takes 20
  /// frames to 1.1, then 40 down to 0.9. The right arrow copies the left one's scale.
  /// </summary>
  private void pulseArrowButtons() {
    float scaleChange = m_LeftArrow.transform.localScale.x;
    if (m_pulseBtnUp) {
      scaleChange += m_pulseBtnSpeed;
      if (scaleChange > m_maxBtnScale) {
        scaleChange = m_maxBtnScale;
        m_pulseBtnUp = false;
      }
    }
    else {
      scaleChange -= m_pulseBtnSpeed;
      if (scaleChange < m_minBtnScale) {
        scaleChange = m_minBtnScale;
        m_pulseBtnUp = true;
      }
    }
    m_LeftArrow.transform.localScale = new Vector3(scaleChange, scaleChange, scaleChange);
    m_RightArrow.transform.localScale = m_LeftArrow.transform.localScale;
  }

  protected void switchParticleSystems() {
    // Any running effects stop before the Garage VFX event restarts on every node of the selected
    // car.
    rcVehicleSimple selectedVehicle = m_vehicles[m_selectedVehicleIndex];
    if (selectedVehicle.ParticleManager != null) {
      selectedVehicle.ParticleManager.DisableAllParticles();
      selectedVehicle.ParticleManager.PlayEffectForEventForAllNodes(rcVFXEvent.VFXEvent.Garage, 10.0f);
    }
  }

  protected override void cacheTranslatedStrings() {
    base.cacheTranslatedStrings();
    // This first value is a raw key, not passed through Localization.Get, and goes to the popup as
    // is.
    m_originalStatsSponsor = "STATS_SPONSOR";
    m_localisedChangeSponsor = Localization.Get("STAFF_CHANGE_SPONSOR_TEXT");
    m_localisedChangeSponsorBtn = Localization.Get("STAFF_CHANGE_SPONSOR_BUTTON");
  }

  protected void SetCameraLookAt(Vector3 position) {
    // LookAt with world up gives zero roll, so the preset's roll is written into the z angle
    // afterwards.
    m_GameCamera.transform.LookAt(position + chosenCamPos.lookAtOffset, Vector3.up);
    Vector3 adjustedEuler = m_GameCamera.transform.localEulerAngles;
    adjustedEuler.z = chosenCamPos.roll;
    m_GameCamera.transform.localEulerAngles = adjustedEuler;
  }

  /// <summary>
  /// While a cut runs this drives UpdateCutTransition. When the cut ends it forces one snap frame
  /// and destroys the off-screen cars, then handles touch orbiting and keeps aim, scenery and zoom
  /// on the selected car.
  /// </summary>
  protected virtual void UpdateCameraDrag()
  {
    Vector3 carPosition = m_placeableVehicles[m_selectedVehicleIndex].transform.position;
    float groundExtraSpeed = 0.0f;
    if (m_camSmoothT < 1)
    {
      doingTransition = true;
      // UpdateCutTransition returns 0, so the ground scrolls at the base rate during cuts.
      groundExtraSpeed = UpdateCutTransition(false);
    }
    else
    {
      if (!m_forcedCutTransitionToCorrectPos)
      {
        groundExtraSpeed = UpdateCutTransition(true);
        m_forcedCutTransitionToCorrectPos = true;
      }
      if (doingTransition)
      {
        // A cut has just ended, so every car but the selected one is freed when only selected cars
        // are loaded.
        if (!loadAllCars) { destroyVehicles(!loadAllCars); }
        doingTransition = false;
      }

      // Update camera control if nothing else is healthy
      if (!commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen &&
        !commonScreenUI.WhatsHot.isActive &&
        !commonScreenUI.IAP.isActive &&
        canInteractWithCar) {
        // Orbit input is only read when no shop overlay is showing and interaction is allowed;
        // otherwise the touch is tracked without effect.
        ReadTouchInputs(carPosition, commonScreenUI.CustomiseCar.Showing);
      }
      else {
        IgnoreTouchInputs();
      }

      SetCameraLookAt(carPosition + LookAtYDisplacement());

      geometryRoot.transform.position = carPosition;

      lastLookAtPoint = carPosition + LookAtYDisplacement();
      lastBeAtPoint = carPosition;

      Vector3 cameraPosition = m_GameCamera.transform.localPosition;
      // Zoom is reapplied each frame so a preset change is reflected immediately.
      cameraPosition.z = -zoom;
      m_GameCamera.transform.localPosition = cameraPosition;
    }

    ScrollGround(-0.000175f * effectsSpeedAdjust + groundExtraSpeed);

    // Update rotation
    if (yAxisRotationalVelocity <= 0 && yAxisRotationalVelocity > -0.1f) {
      yAxisRotationalVelocity -= Time.deltaTime * 2.5f;
    }
    else if (yAxisRotationalVelocity > 0 && yAxisRotationalVelocity < 0.1f) {
      yAxisRotationalVelocity += Time.deltaTime * 2.5f;
    }
    else {
      yAxisRotationalVelocity = yAxisRotationalVelocity * 0.9f;
    }

    // Only yaw is kept, so X and Z tilt of the pivot is always zero.
    m_GameCamera.transform.parent.transform.rotation = Quaternion.Euler(
      0.0f,
      m_GameCamera.transform.parent.transform.rotation.eulerAngles.y + yAxisRotationalVelocity,
      0.0f);

    if (!!generalParticlesRef) {
      generalParticlesRef.transform.position = m_GameCamera.transform.parent.position;
    }
  }

  /// <summary>
  /// Default layout of 10 cars starting on index 4; subclasses override it.
  /// </summary>
  protected virtual void setupGarage()
  {
    m_totalVehicleNumber = 10;
    m_selectedVehicleIndex = 4;
  }

  /// <summary>
  /// One anchor is made per car in the game's car list, at x -25, y 500 and z = 300 * i, so car 3
  /// sits at (-25, 500, 900). Other code indexes anchors by vehicle index, so the list needs at
  /// least m_totalVehicleNumber entries.
  /// </summary>
  protected virtual void loadPlaceableVehicles()
  {
    Transform placeablesContainer = modeRoot.Find("Placeables");
    placeablesContainer.gameObject.SetActive(true);
    for (int i = 0; i < rtmGameData.Instance.cars.GetCarList().Count; i++)
    {
      Vector3 placeablePosition = Vector3.zero;

      placeablePosition.x = -25.0f;
      placeablePosition.y = 500;
      placeablePosition.z = 00.0f + 300 * i;

      rcPlaceable_Vehicle newPlaceable = ((GameObject)Instantiate(placeablePrefab, placeablePosition, Quaternion.identity)).GetComponent<rcPlaceable_Vehicle>();
      m_placeableVehicles.Add(newPlaceable);
      newPlaceable.transform.localPosition = placeablePosition;
      // Assigning parent keeps the world position, so the anchor stays where it was placed.
      newPlaceable.transform.parent = placeablesContainer.transform;
      if (m_vehicles.Count > i && m_vehicles[i] != null)
      {
        m_vehicles[i].transform.localPosition = placeablePosition;
      }
    }
    // The container is hidden, but its anchor transforms are still read for positions.
    placeablesContainer.gameObject.SetActive(false);
  }

  /// <summary>
  /// Builds one description per slot and a matching null vehicle slot that createVehicles later
  /// fills.
  /// </summary>
  protected virtual void loadCarTypes()
  {
    int whichCar = 0;
    m_carTypes.Clear();
    m_vehicles.Clear();
    for (int i = 0; i < m_totalVehicleNumber; i++)
    {
      rcVehicleFactory.CarDescription carDescription;
      carDescription = new rcVehicleFactory.CarDescription();
      // Types cycle through values 0 to 3, so 10 slots give 0,1,2,3,0,1,2,3,0,1.
      carDescription.type = (rcVehicleFactory.eCarType)whichCar;
      carDescription.configIndex = gameController.VehicleFactory.GetDefaultPaintConfigIndex(carDescription.type);
      carDescription.lod = rcVehicleFactory.eLOD.High;

      carDescription.name = carDescription.type.ToString();
      carDescription.shadow = true;
      carDescription.blurredWheels = true;
      carDescription.particleSystems = true;
      List<rcVFXEvent.VFXEvent> extraEvents = new List<rcVFXEvent.VFXEvent>();
      extraEvents.Add(rcVFXEvent.VFXEvent.Garage);
      carDescription.wantedEvents = extraEvents;
      carDescription.carNumber = rtmGameData.Instance.user.userCarNumber;
      carDescription.allowShaderConstantsUpdate = true;

      m_carTypes.Add(carDescription);
      m_vehicles.Add(null);
      whichCar++;
      whichCar %= 4;
    }
  }

  /// <summary>
  /// Hooks for subclasses; true means the left arrow.
  /// </summary>
  protected virtual void disableButton(bool left)
  {
  }

  protected virtual void enableButton(bool left)
  {
  }

  /// <summary>
  /// Gives the camera pivot position for the current cut frame. Below 0.5 it slides sideways, away
  /// from the old car. Direction is -1 when auto-scrolling left or moving to a lower index.
  /// </summary>
  protected Vector3 BeAtPos(bool forceToCorrectPos)
  {
    Vector3 normalPos = m_placeableVehicles[m_selectedVehicleIndex].transform.position;
    float offScreenDir = 1;
    if (m_doAutoScroll)
    {
      if (m_autoScrollLeft)
      {
        offScreenDir = -1;
      }
    }
    else
    {
      if (m_selectedVehicleIndex < m_previousSelectedVehicleIndex)
      {
        offScreenDir = -1;
      }
    }
    if (m_camSmoothT < 0.5f && !forceToCorrectPos)
    {

      beAtSwapped = false;
      // The step grows with m_camSmoothT. At 0.25 and 1/60 s frames it is about 0.17 units along
      // camera right.
      return m_GameCamera.transform.parent.position + m_GameCamera.transform.right * Time.deltaTime * m_camSmoothT * 40 * offScreenDir;
    }
    else
    {
      // On the first frame past halfway the pivot jumps to the new car, takes a random preset and
      // aim, and then steps 50 units to the opposite side so it can glide in.
      if (!beAtSwapped)
      {
        m_GameCamera.transform.parent.position = normalPos;

        if (cameraStartingPositions.Length > 0)
        {
          ChangeChosenCameraPosition(UnityEngine.Random.Range(0, cameraStartingPositions.Length));
        }

        SetCameraLookAt(normalPos + LookAtYDisplacement());
        m_GameCamera.transform.parent.position = m_GameCamera.transform.parent.position + m_GameCamera.transform.right * 50 * -offScreenDir;

        m_currentlyDisplayedVehicleIndex = m_selectedVehicleIndex;
        beAtSwapped = true;
      }
      if (forceToCorrectPos)
      {
        return normalPos;
      }
      // Lerps from the pivot's current position each frame, so it eases in. At m_camSmoothT 0.75
      // it covers 25% of the remaining gap.
      return Vector3.Lerp(m_GameCamera.transform.parent.position, normalPos, (m_camSmoothT - 0.5f) * 1);
    }
  }

  /// <summary>
  /// Scales the anchor's z change since lastBeAtPoint. For example, a delta of 2 with both factors
  /// at defaults of 1 and 0.075 gives 0.2175 going up and -0.2625 going down.
  /// </summary>
  protected float GroundSpeedAdjustment(bool goingUp, Vector3 beAtPos)
  {
    if (goingUp)
    {
      return (beAtPos.z - lastBeAtPoint.z) * gameplaySpeedAdjust * groundSpeedAdjustmentFactor * 1.45f;
    }
    else
    { 
      return -(beAtPos.z - lastBeAtPoint.z) * gameplaySpeedAdjust * groundSpeedAdjustmentFactor * 1.75f;
    }
  }

  protected void firstLoadVehicles()
  {
    loadCarTypes();
  }

  /// <summary>
  /// A higher camera looks lower: height 1 gives 0.375, height 4 gives 0 and height 0.25 gives
  /// about 0.47.
  /// </summary>
  protected Vector3 LookAtYDisplacement()
  {
    return new Vector3(0, (1.0f - m_GameCamera.transform.localPosition.y * 0.25f) * 0.5f, 0);
  }

  /// <summary>
  /// Recording the touch keeps the next delta from jumping once input is read again.
  /// </summary>
  protected virtual void IgnoreTouchInputs()
  {
    Vector3 currentTouch = touchArea.GetTouch(0).pixelPos;
    touchLastUpdate = currentTouch;
  }

  /// <summary>
  /// Horizontal drag adds yaw velocity, and a full-width drag in one frame adds 20. Vertical drag
  /// lowers the camera by zoomM * dt * 100, clamped to heights 0.25 to 4. For example, 10% of
  /// screen height at 1/60 s lowers it by about 0.33.
  /// </summary>
  protected virtual void ReadTouchInputs(Vector3 carPosition, bool ignoreBottom)
  {
    if (touchArea.Count > 0)
    {
      Vector3 currentTouch = touchArea.GetTouch(0).pixelPos;
      // When ignoreBottom is set, a touch in the bottom quarter never moves the camera, but its
      // position is still recorded as the last touch.
      if (ignoreBottom && currentTouch.y < Screen.height * 0.25f)
      {
        goodTouchLastTick = false;
      }
      if (goodTouchLastTick)
      {
        float rotationSpeedThisFrame = 20.0f;
        float zoomSpeedThisFrame = 2.0f;
        float rotM = ((currentTouch.x - touchLastUpdate.x) / Screen.width) * rotationSpeedThisFrame;
        Vector3 rotationThisFrame = new Vector3(0, rotM, 0);
        yAxisRotationalVelocity += rotationThisFrame.y;
        float zoomM = ((currentTouch.y - touchLastUpdate.y) / Screen.height) * zoomSpeedThisFrame;
        Vector3 newCameraPos = m_GameCamera.transform.localPosition - new Vector3(0, zoomM, 0) * Time.deltaTime * 100;
        newCameraPos.y = Mathf.Clamp(newCameraPos.y, 0.25f, 4);
        m_GameCamera.transform.localPosition = newCameraPos;
      }
      touchLastUpdate = currentTouch;
      goodTouchLastTick = true;
    }
    else
    {
      goodTouchLastTick = false;
    }
  }

  /// <summary>
  /// Runs one cut frame. Until halfway the scenery stays at the previous car. At halfway it runs
  /// once to refresh stats, toggle usingCorner, show the new car and move the effects. The wipe
  /// crosses the screen between 0.25 and 0.75.
  /// </summary>
  protected float UpdateCutTransition(bool forceToCorrectPos)
  {
    Vector3 currentCarPosition = m_placeableVehicles[m_selectedVehicleIndex].transform.position;
    Vector3 prevCarPosition = m_placeableVehicles[m_previousSelectedVehicleIndex].transform.position;
    Vector3 beAtPos = BeAtPos(forceToCorrectPos);
    Vector3 lookAtPos = LookAtPos();

    if (m_forcedCutTransitionToCorrectPos) { m_forcedCutTransitionToCorrectPos = false; }

    rcVehicleFactory.eCarType carType = m_carsToCarType[m_vehicles[m_selectedVehicleIndex]];

    if (m_camSmoothT < 0.5f)
    {
      m_GameCamera.transform.parent.position = beAtPos;
      geometryRoot.transform.position = prevCarPosition;
      screenWipeSwapped = false;
    }
    else
    {
      if (!screenWipeSwapped)
      {
          if (!!statDisplay)
          {
              statDisplay.UpdateCarStats(rtmGameData.Instance.cars.GetCarWithID(m_carsDictionary[m_selectedVehicleIndex]));
          }
        usingCorner = !usingCorner;
        screenWipeSwapped = true;
        ActivateSelectedVehicle();
        UpdateEffectsPositions(currentCarPosition, carType);
      }
      m_GameCamera.transform.parent.position = beAtPos;
      geometryRoot.transform.position = currentCarPosition;
    }

    if ((m_camSmoothT > 0.25f) && (m_camSmoothT < 0.75f))
    {
      // Maps 0.25..0.75 onto 0..1, so at 0.5 the wipe sits midway at x 0.
      float lerpValue = (m_camSmoothT - 0.25f) * 2.0f;
      float offScreenDir = 1;
      if (m_doAutoScroll) {
        if (m_autoScrollLeft) {
          offScreenDir = -1;
        }
      }
      else {
        if (m_selectedVehicleIndex < m_previousSelectedVehicleIndex) {
          offScreenDir = -1;
        }
      }
      Vector3 screenSwipeLerpPos = Vector3.Lerp(new Vector3(screenWipeStart * offScreenDir, 0, 0), new Vector3(-screenWipeStart * offScreenDir, 0, 0), lerpValue);
      screenWipe.transform.localPosition = screenSwipeLerpPos;
    }
    else
    {
      // Outside that window the wipe rests at screenWipeStart.
      screenWipe.transform.localPosition = new Vector3(screenWipeStart, 0, 0);
    }

    lastLookAtPoint = beAtPos;
    lastBeAtPoint = lookAtPos;
    return 0.0f;
  }

  /// <summary>
  /// The factor is Clamp01(t - 0.2) + 0.4t: 0 at t 0 and 0.5 at t 0.5. Vector3.Lerp clamps it, so
  /// the target is reached at about t 0.86.
  /// </summary>
  protected Vector3 LookAtPos()
  {
    Vector3 modelsPos = m_placeableVehicles[m_selectedVehicleIndex].transform.position;
    return Vector3.Lerp(lastLookAtPoint, modelsPos + LookAtYDisplacement(), Mathf.Clamp01(m_camSmoothT - 0.2f) + m_camSmoothT * 0.4f);
  }

  /// <summary>
  /// Marks this garage as the holder, then takes the object from the first other garage holding
  /// one, or instantiates a new one. The next two methods follow the same pattern.
  /// </summary>
  protected rcGarage_CarParticleLoader GetCarParticlesInstance() {
    carParticlesLoaded = true;
    for (int i = 0; i < otherGarages.Length; i++) {
      if (otherGarages[i].carParticlesLoaded && otherGarages[i] != this) {
        return otherGarages[i].GetCarParticlesRef();
      }
    }
    return Instantiate<rcGarage_CarParticleLoader>(carParticlesPrefab);
  }

  protected GameObject GetGeneralParticlesInstance() {
    generalParticlesLoaded = true;
    for (int i = 0; i < otherGarages.Length; i++) {
      if (otherGarages[i].generalParticlesLoaded && otherGarages[i] != this) {
        return otherGarages[i].GetGeneralParticleRef();
      }
    }
    return Instantiate<GameObject>(generalParticlesPrefab);
  }

  protected GameObject Get3DDisplayInstance() {
    display3DLoaded = true;
    for (int i = 0; i < otherGarages.Length; i++) {
      if (otherGarages[i].display3DLoaded && otherGarages[i] != this) {
        return otherGarages[i].Get3DDisplayRef();
      }
    }
    return Instantiate<GameObject>(car3DDisplayPrefab);
  }

  private void initialise()
  {
    // m_initialised gates UpdateCameraDrag and is only set when the user has a current car.
    rtmCar selectedCar = rtmGameData.Instance.user.currentCar;
    
    if (selectedCar != null)
    {
      m_initialised = true;
    }
    if (!!statDisplay)
    {
      statDisplay.UpdateCarStats(rtmGameData.Instance.cars.GetCarWithID(m_carsDictionary[m_selectedVehicleIndex]));
    }
  }

  /// <summary>
  /// Fills empty slots, either all of them or only the selected one. Each new vehicle is placed on
  /// its anchor with wheel rotation, particles and shadow data, and registered in m_carsToCarType.
  /// </summary>
  private void createVehicles(bool onlyCreateSelected, bool onEntry)
  {
    for (int i=0; i < m_carTypes.Count; i++)
    {
      if (m_vehicles[i] == null)
      {
        if (!onlyCreateSelected || m_selectedVehicleIndex == i)
        {
          if (useUserPaintJob)
          {
            if (rcObjectMgr.playerSettings.userGarage.Contains(m_carTypes[i].id))
            {
              rtmCar currentCar = rtmGameData.Instance.cars.GetCarWithID(m_carTypes[i].id);
              rcVehicleFactory.CarDescription currentCarType = m_carTypes[i];
              // The description is edited on a copy and written back into the list so the user
              // paint job is kept.
              currentCarType.configIndex = currentCar.userPaintJob;
              m_carTypes[i] = currentCarType;
            }
          }
          rcVehicleFactory.Output newVehicle = gameController.VehicleFactory.Create(m_carTypes[i], true, false, rcQualityController.ShowVehicleShadowsInFrontEnd, false);
          rcVehicleSimple newSimpleVehicle = newVehicle.go.AddComponent<rcVehicleSimple>();
          newSimpleVehicle.transform.position = m_placeableVehicles[i].transform.position;
          newSimpleVehicle.transform.rotation = m_placeableVehicles[i].transform.rotation;
          newSimpleVehicle.ShadowMat = newVehicle.shadowMat;
          newSimpleVehicle.ShadowGO = newVehicle.shadowGO;
          
          // Add Front Wheel Rotation - Vehicle Displays Only
          rcGarageWheelRotation wheelRot = newSimpleVehicle.gameObject.AddComponent<rcGarageWheelRotation>();
          wheelRot.wheels = newVehicle.wheelsModel;

          rcVehicleParticleMgr particleMgr = newVehicle.go.GetComponentInChildren<rcVehicleParticleMgr>();
          if (!!particleMgr) {
            newSimpleVehicle.ParticleManager = particleMgr;
          }
          m_vehicles[i] = newSimpleVehicle;
          m_carsToCarType.Add(newSimpleVehicle, m_carTypes[i].type);
          rcObjectMgr.SetDynamicGameObject(newSimpleVehicle.gameObject);
        }
      }
    }
    if (onEntry)
    {
      // Finds the anchor closest to the mode camera; on a tie the lower index is kept.
      int thisPlaceable = 0;
      if (m_placeableVehicles.Count > 1) {
        for (int i = 1; i < m_placeableVehicles.Count; i++) {
          if (Vector3.Distance(m_placeableVehicles[i].transform.position, modeGameCamera.transform.position)
            < Vector3.Distance(m_placeableVehicles[thisPlaceable].transform.position, modeGameCamera.transform.position)) {
            thisPlaceable = i;
          }
        }
      }
      if (m_GameCamera != null) {
        Vector3 storedCameraWorldPos = m_GameCamera.transform.position;
        if (m_selectedVehicleIndex == -1) {
          m_selectedVehicleIndex = 0;
          m_currentlyDisplayedVehicleIndex = 0;
        }
        m_GameCamera.transform.parent.position = m_placeableVehicles[m_selectedVehicleIndex].transform.position;
        m_GameCamera.transform.position = storedCameraWorldPos;
      }

      Vector3 newModeCamPos = modeGameCamera.transform.position;
      // Keeps the mode camera's z offset from its nearest anchor, moved to the selected car. For
      // example, a camera at z 310 near anchor 300 gets offset 10, and for car 4 it moves to z
      // 1210.
      m_cameraOffset = newModeCamPos.z - m_placeableVehicles[thisPlaceable].transform.position.z;
      newModeCamPos.z = m_placeableVehicles[m_selectedVehicleIndex].transform.position.z + m_cameraOffset;
      modeGameCamera.transform.position = newModeCamPos;
      // Setting 1 means entry shows the car directly without a cut.
      m_camSmoothT = 1;
    }
    m_createdVehicles = true;
  }

  private void destroyVehicles(bool keepSelected)
  {
    rcObjectMgr.shadowController.Reset();

    // With keepSelected only the selected car survives. A full destroy also empties the list, so
    // loadCarTypes must rebuild the slots before createVehicles runs again.
    for (int i = m_vehicles.Count - 1; i >= 0; i--)
    {
      if (m_vehicles[i] != null)
      {
        if (!keepSelected || i != m_selectedVehicleIndex)
        {
          bool destroyAssets = false;
          gameController.VehicleFactory.Destroy(m_vehicles[i].gameObject, destroyAssets);
          m_carsToCarType.Remove(m_vehicles[i]);
          m_vehicles[i] = null;
        }
      }
    }
    if (!keepSelected)
    {
      m_vehicles.Clear();
      m_createdVehicles = false;
    }
    Resources.UnloadUnusedAssets();
  }

  /// <summary>
  /// Only the selected car is active; empty slots are skipped.
  /// </summary>
  private void ActivateSelectedVehicle()
  {
    for (int i = m_vehicles.Count - 1; i >= 0; i--)
    {
      if (m_vehicles[i] != null)
      {
        if (i == m_selectedVehicleIndex)
        {
          m_vehicles[i].gameObject.SetActive(true);
        }
        else
        {
          m_vehicles[i].gameObject.SetActive(false);
        }
      }
    }
  }

  private void resetButons()
  {
    if (m_selectedVehicleIndex <= m_totalVehicleNumber - 1)
    {
      enableButton(false);
    }
    if (m_selectedVehicleIndex >= 0)
    {
      enableButton(true);
    }
  }

  /// <summary>
  /// Normalises to 0..1 across the camera and returns 10 inside the outer 20% margin. For example,
  /// pixel x 100 on a 1000-wide camera is 0.1, giving 10.
  /// </summary>
  private float DistanceIncreaseToAvoidScreenEdges(Vector3 screenCoorPixel)
  {
    screenCoorPixel.x /= m_GameCamera.pixelWidth;
    screenCoorPixel.y /= m_GameCamera.pixelHeight;
    screenCoorPixel.z = 0;
    if (screenCoorPixel.x < 0.2f || screenCoorPixel.x > 0.8f || screenCoorPixel.y < 0.2f || screenCoorPixel.y > 0.8f)
    {
      return 10.0f;
    }
    return 0;
  }

  /// <summary>
  /// Compares the squared normalised distance with 0.1. For example, a difference of (0.2, 0.1)
  /// gives 0.05 and returns 17.5.
  /// </summary>
  private float DistanceIncreaseToAvoidOverlap(Vector3 screenCoorPixel, Vector3 screenCoorPixelOther)
  {
    Vector3 diff = screenCoorPixel - screenCoorPixelOther;
    diff.x /= m_GameCamera.pixelWidth;
    diff.y /= m_GameCamera.pixelHeight;
    diff.z = 0;
    float dist = diff.sqrMagnitude;
    if (dist < 0.1f)
    {
      return 12.5f + dist * 100.0f;
    }
    return 0;
  }

  /// <summary>
  /// One ownership check per manufacturer plus one for every car, each stored in player settings as
  /// 1 or 0.
  /// </summary>
  public static void CheckCarAchievements()
  {
    int hasAll_bmw = rtmGameData.Instance.user.DoesOwnAllCars(rtmCar.Manufacturer.BMW) ? 1 : 0;
    int hasAll_mercedes = rtmGameData.Instance.user.DoesOwnAllCars(rtmCar.Manufacturer.Mercedes) ? 1 : 0;
    int hasAll_ford = rtmGameData.Instance.user.DoesOwnAllCars(rtmCar.Manufacturer.Ford) ? 1 : 0;
    int hasAll_lotus = rtmGameData.Instance.user.DoesOwnAllCars(rtmCar.Manufacturer.Lotus) ? 1 : 0;
    int hasAll_mc = rtmGameData.Instance.user.DoesOwnAllCars(rtmCar.Manufacturer.DorroTor) ? 1 : 0;
    int hasAll_chevrolet = rtmGameData.Instance.user.DoesOwnAllCars(rtmCar.Manufacturer.Chevrolet) ? 1 : 0;
    int hasAll_cars = rtmGameData.Instance.user.DoesOwnAllCars() ? 1 : 0;

    rcObjectMgr.playerSettings.HasAllBMWCars = hasAll_bmw;
    rcObjectMgr.playerSettings.HasAllMercedesCars = hasAll_mercedes;
    rcObjectMgr.playerSettings.HasAllFordCars = hasAll_ford;
    rcObjectMgr.playerSettings.HasAllLotusCars = hasAll_lotus;
    rcObjectMgr.playerSettings.HasAllDorroTorCars = hasAll_mc;
    rcObjectMgr.playerSettings.HasAllChevroletCars = hasAll_chevrolet;
    rcObjectMgr.playerSettings.HasAllCars = hasAll_cars;
  }

  private void UpdateEffectsPositions(Vector3 carPosition, rcVehicleFactory.eCarType carType)
  {
    // The corner and straight sets are always opposite, and toggling usingCorner each cut
    // alternates them.
    gameController.TrackGarage.goCorner.SetActive(!usingCorner);
    gameController.TrackGarage.goStraight.SetActive(usingCorner);

    m_GameCamera.transform.parent.position = carPosition;
    m_vehicles[m_selectedVehicleIndex].gameObject.transform.position = carPosition;

    switchParticleSystems();
  }

  /// <summary>
  /// Corner and straight materials scroll _MainTex in opposite y directions. With the base value of
  /// -0.000175, corner offsets rise by that amount per frame and straight offsets fall.
  /// </summary>
  private void ScrollGround(float zDT)
  {
    List<Material> cornerMats = gameController.TrackGarage.cornerMats;
    List<Material> straightMats = gameController.TrackGarage.straightMats;
    for (int i = 0; i < cornerMats.Count; i++) {
      Vector2 cornerOff = cornerMats[i].GetTextureOffset("_MainTex");
      cornerOff.y -= zDT;
      cornerMats[i].SetTextureOffset("_MainTex", cornerOff);
    }
    for (int i = 0; i < straightMats.Count; i++) {
      Vector2 straightOff = straightMats[i].GetTextureOffset("_MainTex");
      straightOff.y += zDT;
      straightMats[i].SetTextureOffset("_MainTex", straightOff);
    }
  }

  /// <summary>
  /// Converts 0..1 screen coordinates to pixels, e.g. (0.5, 0.25) on 1920x1080 gives (960, 270).
  /// </summary>
  private Vector2 ScaleScreen01ToPixel(Vector2 coors01) {
    return new Vector2(coors01.x * Screen.width, coors01.y * Screen.height);
  }

  /// <summary>
  /// Starts with the wipe midway (x 0) and slides it off at TimeRealDT * 2, about 0.25 s, then puts
  /// it back at rest.
  /// </summary>
  private IEnumerator EntrySwipeOff()
  {
    float lerp = 0.5f;
    while (lerp < 1.0f) {
      Vector3 screenSwipeLerpPos = Vector3.Lerp(new Vector3(screenWipeStart, 0, 0), new Vector3(-screenWipeStart, 0, 0), lerp);
      screenWipe.transform.localPosition = screenSwipeLerpPos;
      lerp += rcGameController.TimeRealDT * 2.0f;
      yield return null;
    }
    yield return null;
    screenWipe.transform.localPosition = new Vector3(screenWipeStart, 0, 0);
  }
}
