/*
 * Places, turns and fades a floating stat panel around the displayed car, and fills its bars from
 * a car's stats. Each frame, Update measures the camera against its parent and turns the panel to
 * face front or back. It then switches between the starting offset and its x-mirror according to
 * the camera's side, and moves and re-pivots the car name. Finally it sets the panel alpha to the
 * clamped dot product of the panel's and camera's forward vectors, so the panel vanishes once they
 * are 90 degrees or more apart. UpdateCarStats is called separately whenever a car's figures must
 * be shown.
 */
using UnityEngine;

public class rcGarage_3DStatDisplay : MonoBehaviour
{
	public Camera gameCamera;
	public GameObject mainStatsRoot;
	public GameObject secondaryStatsRoot;
	public UILabel carName;

	public UILabel powerNumber;
	public UILabel handlingNumber;
	public UILabel efficiencyNumber;
	
	public UITexture powerProgress;
	public UITexture handlingProgress;
	public UITexture efficiencyProgress;
	
	public UITexture powerProgressMax;
	public UITexture handlingProgressMax;
	public UITexture efficiencyProgressMax;

	public rcRTMProgressBar[] m_MainProgressBars;
	public rcRTMProgressBar[] m_ProgressBars;
	
	enum CarState
	{
		FrontLeft = 0,
		FrontRight,
		BackLeft,
		BackRight
	}
	
	private UIPanel panel;
	
	public Vector3 displayLocalOffset = Vector3.zero;
	
	private CarState prevCarState;
	private CarState curCarState;
	
	private Vector3 carNameNormalPos;
	private Vector3 carNameMirroredPos;
	
	void Awake()
	{
		panel = gameObject.GetComponent<UIPanel>();
	}
	
	void Start()
	{
		// The scene's starting local position is used when the camera is on the left; the
		// right-side placement is this value with x negated.
		displayLocalOffset = transform.localPosition;
		
		curCarState = CarState.FrontLeft;
		prevCarState = curCarState;
		
		carNameNormalPos = carName.transform.localPosition;
		carNameMirroredPos = carName.transform.localPosition;
		
		// The two name placements differ only in x: the mirrored one sits at local x 30, and the
		// normal one keeps the scene value.
		carNameMirroredPos.x = 30.0f;
	}
	
	void Update ()
	{
		// Assumes the camera has a parent, which serves as the car's reference point; positive z
		// counts as front and negative x as left.
		Vector3 posRelativeToCar = gameCamera.transform.position - gameCamera.transform.parent.position;
		
		// calculate rotation about y
		if ( posRelativeToCar.z > 0 ) // front
		{
			transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
		}
		else // back
		{
			transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
		}
		
		prevCarState = curCarState;
		
		// calculate offset position and which position we are at
		if (posRelativeToCar.x < 0) // left
		{
			// Example: a camera at x -2, z 3 from its parent gives yaw 180, the starting offset,
			// state FrontRight and the mirrored name position, and a right pivot if the state just
			// changed.
			transform.localPosition = displayLocalOffset;
			
			// find state and align name text
			if ( posRelativeToCar.z > 0 ) // front
			{
				curCarState = CarState.FrontRight;
				carName.transform.localPosition = carNameMirroredPos;
			}
			else
			{
				curCarState = CarState.BackLeft;
				carName.transform.localPosition = carNameNormalPos;
			}
		}
		else
		{
			// move to other side of car
			Vector3 pos = displayLocalOffset;
			pos.x = -pos.x;
			transform.localPosition = pos;
			
			// find state and align name text
			if ( posRelativeToCar.z > 0 ) // front
			{
				curCarState = CarState.FrontLeft;
				carName.transform.localPosition = carNameNormalPos;
			}
			else
			{
				curCarState = CarState.BackRight;
				carName.transform.localPosition = carNameMirroredPos;
			}
		}
		
		// if true, need to swap pivot
		if ( prevCarState != curCarState )
		{
			// This runs only on a state change, so if the first frame resolves to FrontLeft the
			// name keeps the pivot it had in the scene.
			switch ( curCarState )
			{
				case CarState.FrontLeft:
					carName.pivot = UIWidget.Pivot.Left;
					break;
				case CarState.FrontRight:
					carName.pivot = UIWidget.Pivot.Right;
					break;
				case CarState.BackLeft:
					carName.pivot = UIWidget.Pivot.Left;
					break;
				case CarState.BackRight:
					carName.pivot = UIWidget.Pivot.Right;
					break;
			}
		}
		
		// align with camera
		panel.alpha = Mathf.Clamp01(Vector3.Dot(gameCamera.transform.forward, transform.forward));		
	}

	public void UpdateCarStats(rtmCar car)
	{
		// update stats
		if ( carName )
		{
			carName.text = car.localisedCarName;
		}

		// Every fill is divided by this value, so a stat equal to it fills a bar to 1; a value of
		// zero would give infinite or NaN fills.
		float maxValue = rtmGameData.Instance.cars.GetMaxScaledUpgradeValue();
		float[] mainStats = new float[3];
		float[] mainStatsUpgraded = new float[3];
		float[] mainStatsMax = new float[3];
		
		float power = car.ScaledPower(true);
		float handling = car.ScaledHandling(true);
		float efficiency = car.ScaledEfficiency(true);
		
		// Set the main 3 progress bars
		mainStats[0] = power / maxValue;
		mainStatsUpgraded[0] = (car.EffectivePower(true) + 1) * car.carStatsScale / maxValue;
		mainStatsMax[0] = car.MaxPower() / maxValue;

		mainStats[1] = handling / maxValue;
		mainStatsUpgraded[1] = (car.EffectiveHandling(true) + 1) * car.carStatsScale / maxValue;
		mainStatsMax[1] = car.MaxHandling() / maxValue;
		
		mainStats[2] = efficiency / maxValue;
		mainStatsUpgraded[2] = (car.EffectiveEfficiency(true) + 1) * car.carStatsScale / maxValue;
		mainStatsMax[2] = car.MaxEfficiency() / maxValue;
		
		// Index 0 is power, 1 is handling and 2 is efficiency, so m_MainProgressBars needs at
		// least three bars in that order.
		for(int i=0; i < 3; ++i)
		{
			// set progress bar
			m_MainProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, mainStats[i], 0.0f);
			m_MainProgressBars[i].SetMarker(rcRTMProgressBar.ProgressBarType.Main, -1.0f);
			
			// set tooltip progress bar
			m_MainProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.MaxUpgraded, mainStatsMax[i], 0.0f);
		}
		
		// set the other progress bars
		float stepSize = 1f;

		int[] startStats = car.startUpgradeStats;
		int[] tmpCurCarUpgradeStats = car.GetCarUpgradeStats();
		
		// Each of the nine bars gets current plus starting upgrade level, with the matching
		// MaxStats entry as the second argument; m_ProgressBars and both stat arrays need at least
		// nine entries.
		for(int i=0; i < 9; ++i)
		{
			m_ProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main,(tmpCurCarUpgradeStats[i] + startStats[i]) * stepSize,
			                                 (float)rtmGameData.Instance.carUpgradeStats.MaxStats[i]);
		}
		
		// The shown number is the scaled stat times 17 with no decimals: a scaled power of 5.3
		// displays as 90.
		powerNumber.text = "" + (power * 17).ToString("f0");
		handlingNumber.text = "" + (handling * 17).ToString("f0");
		efficiencyNumber.text = "" + (efficiency * 17).ToString("f0");
	}
}
