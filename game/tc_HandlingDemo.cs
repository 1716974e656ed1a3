/*
 * Builds one handling-model vehicle on an existing model in Awake, then steps it by hand in
 * FixedUpdate and Update. Its wheel hubs are found by name, renamed and given an empty Model
 * child, and these references go to the vehicle's AwakeManual.
 */
using UnityEngine;
using PrivoLor;


public class tc_HandlingDemo : MonoBehaviour
{
    public GameObject m_StandardModel;

    public rcSpline m_CentreLine;
    public rcSectorMap m_SectorMap;

    

    private rcVehicle_HModel m_standardVehicle;

    private bool m_startCars = false;

    public tc_HandlingDemo()
    {
    }

    void Awake()
    {
        m_standardVehicle = CreateVehicle();
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        m_standardVehicle.FixedUpdateManual();
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;

        // Key a sets m_startCars once; the vehicle is updated every frame either way.
        if( !m_startCars && Input.GetKeyDown("a") )
        {
            m_startCars = true;
        }

        m_standardVehicle.UpdateManual(deltaTime, deltaTime);
    }

    private rcVehicle_HModel CreateVehicle()
    {
        rcVehicle_HModel newVeh = m_StandardModel.AddComponent<rcVehicle_HModel>();
        newVeh.VehIndex = 0;
        newVeh.ShadowMat = null;
        newVeh.ShadowGO = null;
        newVeh.IsCameraTarget = false;
        newVeh.IsMasterOpponent = false;
        newVeh.IsBackMarker = false;
        newVeh.MicroGame = rcRtmVehicleBase.eMicroGame.Default;
        m_StandardModel.AddComponent<rcVehicleParams>();
        rcVehicleFactory.Output modelData = getFactoryOutput();

        // Both components are on the model before AwakeManual, which runs before StartManual.
        newVeh.AwakeManual(modelData, m_SectorMap, rcVehicleParams.Setups.Normal);
        newVeh.StartManual();

        // Runs when either debug setting equals the matching vehicle flag; with IsMasterOpponent
        // set false above, a false debugVehicleMasterOpponent is enough.
        if (PrivoLor.DebugSettings.debugVehiclePlayer == newVeh.IsPlayer || PrivoLor.DebugSettings.debugVehicleMasterOpponent == newVeh.IsMasterOpponent)
        {
            newVeh.Debug_Init();
        }

        return newVeh;
    }

    private rcVehicleFactory.Output getFactoryOutput()
    {
        rcVehicleFactory.Output outModelStuff = new rcVehicleFactory.Output();
        Transform[] wheelTransArray = new Transform[4];

        for (int Wheel = 0; Wheel < 4; Wheel++)
        {
            // Each hub must be a direct child named Centre_ plus its wheel name; a missing one
            // makes Find return null and the rename below throw.
            wheelTransArray[Wheel] = m_StandardModel.transform.Find("Centre_" + rcVehicleBase.WheelNames[Wheel]);
        }

        for (int Wheel = 0; Wheel < 4; Wheel++)
        {
            Transform pWheelTransform = wheelTransArray[Wheel];
            // After this rename, a second lookup on the same model finds no Centre_ hubs.
            pWheelTransform.name = "FixedWheelHub_" + rcVehicleBase.WheelNames[Wheel];

            outModelStuff.wheelsFixedHubs[Wheel] = pWheelTransform;

            Transform pWheelModel = new GameObject("Model").transform;
            pWheelModel.parent = pWheelTransform;
            pWheelModel.localPosition = Vector3.zero;
            pWheelModel.localRotation = Quaternion.identity;

            outModelStuff.wheelsModel[Wheel] = pWheelModel;
        }

        return outModelStuff;
    }
}
