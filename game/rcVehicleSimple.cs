/*
 * Supports a vehicle shown in the front end: it moves the game's dynamic environment map onto the
 * vehicle and updates its projected shadow.
 */
using UnityEngine;

public class rcVehicleSimple : MonoBehaviour
{
    public Material ShadowMat { get; set; }

    public GameObject ShadowGO { get; set; }

    public rcVehicleParticleMgr ParticleManager { get; set; }

    int m_UpdateCount = 0;

    public void UpdateCubemap(rcGameController zGameController)
    {
        rcDynamicEnvMap dynCubeMap = zGameController.VehicleDynamicEnvMap;

        if (dynCubeMap)
        {
            Vector3 pos = transform.position;

            // Only the first call asks for a full render; later calls just move the map.
            dynCubeMap.RenderThisFrame = m_UpdateCount == 0;
            dynCubeMap.RenderAll = m_UpdateCount == 0;
            dynCubeMap.IsFrontend = true;

            // The map is centred 0.4 above the vehicle's origin.
            dynCubeMap.transform.position = new Vector3(pos.x, pos.y + 0.4f, pos.z);

            // Counts only calls where a map exists.
            m_UpdateCount++;
        }
    }

    public void UpdateShadow(Vector3 zShadowLightDir)
    {
        // Does nothing until a shadow object has been assigned.
        if (ShadowGO)
        {
            rcModeBaseVehicles.UpdateVehicleShadow(this.transform, zShadowLightDir, ShadowMat, ShadowGO, false, 0.02f);
        }
    }
}
