/*
 * Declares the upgrade identifiers that a MonoBehaviour carries. The values are numbered
 * consecutively from NONE = 0, followed by three groups of four.
 */
using UnityEngine;

public class rcCarUpgradeButton : MonoBehaviour {

	#region Declarations.

	// The ID of the upgrade.
	public enum UpgradeID
	{
		NONE = 0,

		// Power.
		UPGRADE_POWER01,
		UPGRADE_POWER02,
		UPGRADE_POWER03,
		UPGRADE_POWER04,
	
		// Handling.
		UPGRADE_HANDLING01,
		UPGRADE_HANDLING02,
		UPGRADE_HANDLING03,
		UPGRADE_HANDLING04,
	
		// Efficiency.
		UPGRADE_EFFICIENCY01,
		UPGRADE_EFFICIENCY02,
		UPGRADE_EFFICIENCY03,
		UPGRADE_EFFICIENCY04,

		/// <summary>
		/// MAX equals 13 and is used as the count. Loops over real upgrades run from 1 to 12.
		/// </summary>
		MAX,
	}

	#endregion Declarations.

	public UpgradeID m_UpgradeID;

}
