/*
 * Shakes a camera around its rest local position, which Initialise records, and does the work in
 * LateUpdate. StartCameraShake begins a shake for a timeout, endless by default. Each frame eases
 * the offset toward a random target that is renewed every minShakeTime to maxShakeTime seconds,
 * and after the shake stops the offset decays back to zero.
 */
using UnityEngine;

public class rcCameraShake : MonoBehaviour
{
	public Transform cameraToShake;
	public bool relaxWithTime;

	public float shakeScale = 0.15f;
	public float shakeIntensity = 0.7f;
	public float minShakeTime = 0.02f;
	public float maxShakeTime = 0.05f;

	float calculateShakeTargetTimer;
	float calculateShakeTargetTimeOut;
	Vector3 shakeTarget;
	Vector3 currentShakePosition;
	Vector3 initialCameraPosition;

	float globalShakeTimer;
	float globalShakeDuration;
	bool isShaking = false;
	bool wasShaking = false;

	void Awake()
	{
		Initialise ();
	}

	public void Initialise()
	{
		if (cameraToShake) {
			initialCameraPosition = cameraToShake.localPosition;
		}
	}

	void LateUpdate()
	{
		if (cameraToShake && Time.timeScale != 0f) {
			if (isShaking) {
				calculateShakeTargetTimer -= Time.deltaTime;
				// Because StartCameraShake sets the timer to zero, a target is picked on the first
				// shaking frame.
				if (calculateShakeTargetTimer <= 0f) {
					shakeTarget = shakeScale * UnityEngine.Random.onUnitSphere;
					calculateShakeTargetTimeOut = UnityEngine.Random.Range (minShakeTime, maxShakeTime);
					calculateShakeTargetTimer = calculateShakeTargetTimeOut;
				}

				float amplitude = 1f;
				if (relaxWithTime && !float.IsPositiveInfinity (globalShakeDuration)) {
					// For example, after 1.5 s of a 2 s shake the timer holds 0.5, so the offset
					// is scaled to 0.25; an endless shake keeps full strength.
					amplitude = globalShakeTimer / globalShakeDuration;
				}

				// With shakeIntensity 0.7 the offset covers 70% of the gap to the target each
				// frame.
				currentShakePosition = (1f - shakeIntensity) * currentShakePosition + shakeIntensity * shakeTarget;
				cameraToShake.localPosition = initialCameraPosition + (amplitude) * currentShakePosition;

				globalShakeTimer -= Time.deltaTime;
				if (globalShakeTimer <= 0f) {
					StopCameraShake();
				}
			}
			else if (wasShaking) {
				float smoothIn = 0.03f;
				currentShakePosition *= (1f - smoothIn);

				// The offset shrinks by 3% per frame until it is under about 0.03 units, then
				// snaps back to rest.
				if (currentShakePosition.sqrMagnitude < 0.001f) {
					currentShakePosition = Vector3.zero;
					wasShaking = false;
				}

				cameraToShake.localPosition = initialCameraPosition + currentShakePosition;
			}
		}
	}

	public void Update()
	{
	}

	public void StartCameraShake( float timeOut = float.PositiveInfinity )
	{
		calculateShakeTargetTimer = 0f;
		globalShakeDuration = timeOut;
		globalShakeTimer = timeOut;
		isShaking = true;
		wasShaking = true;
	}

	public void StopCameraShake()
	{
		isShaking = false;
	}
}
