using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the staff portraits from Resources and keeps them until they are released. Drivers and
/// mechanics have one picture per expression, named after their portrait column
/// ("StaffTextures/Racers/&lt;portrait&gt;_Happy"); a sponsor has one logo picture whatever the
/// expression ("StaffTextures/Sponsors/&lt;alias&gt;"). Every texture is held by an owner (a staff
/// member, the stig or the current driver's reaction) and is unloaded when its last owner releases it.
/// </summary>
public class rcRTMStaffTextureManager
{
	/// <summary>
	/// Cast to and from rtmTeamMember.TeamMemberType by value, so the order must stay Driver 0,
	/// Mechanic 1, Sponsor 2.
	/// </summary>
	public enum StaffMember
	{
		Driver = 0,
		Mechanic,
		Sponsor
	}

	/// <summary>
	/// The first three are every staff member's portraits (AcquireTextures returns them in this
	/// order, and popups pass 0, 1 or 2 as an int). The last three are the driver's end-of-championship
	/// reactions.
	/// </summary>
	public enum StaffExpression
	{
		Happy = 0,
		Neutral,
		Upset,
		Success,
		Fail,
		Disappointment
	}

	private const string c_RacerFolder		= "StaffTextures/Racers/";
	private const string c_MechanicFolder	= "StaffTextures/Mechanics/";
	private const string c_SponsorFolder	= "StaffTextures/Sponsors/";
	private const string c_StigName			= "Stig";
	private const string c_StigOwner		= "Stig";
	private const string c_ReactionOwner	= "DriverReaction";
	private const int c_NumPortraits		= 3;

	private static rcRTMStaffTextureManager s_instance;

	private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
	private Dictionary<string, int> m_textureOwnerCounts = new Dictionary<string, int>();
	private Dictionary<string, List<string>> m_ownedPaths = new Dictionary<string, List<string>>();

	public static rcRTMStaffTextureManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new rcRTMStaffTextureManager();
			}
			return s_instance;
		}
	}

	#region Acquire

	/// <summary>
	/// The Happy, Neutral and Upset portraits of one staff member, in that order.
	/// </summary>
	public Texture[] AcquireTextures(int zStaffID, StaffMember zMember)
	{
		Texture[] textures = new Texture[c_NumPortraits];
		for (int i = 0; i < c_NumPortraits; i++)
		{
			textures[i] = AcquireTextureForStaffMember(zStaffID, zMember, (StaffExpression)i);
		}
		return textures;
	}

	public Texture AcquireTextureForStaffMember(int zStaffID, StaffMember zMember, StaffExpression zExpression)
	{
		return acquire(ownerKey(zStaffID, zMember), getTexturePath(zStaffID, zMember, zExpression));
	}

	public Texture AcquireTextureForCurrentStaffMember(StaffMember zMember, StaffExpression zExpression)
	{
		return AcquireTextureForStaffMember(getCurrentStaffID(zMember), zMember, zExpression);
	}

	public Texture AcquireTextureForStig(StaffExpression zExpression)
	{
		return acquire(c_StigOwner, c_RacerFolder + c_StigName + "_" + zExpression.ToString());
	}

	/// <summary>
	/// The current driver's reaction picture. Only one reaction is held at a time: a new one
	/// releases the previous.
	/// </summary>
	public Texture AcquireTextureForCurrentDriverReaction(StaffExpression zExpression)
	{
		ReleaseTextureForCurrentDriverReaction();
		int driverID = getCurrentStaffID(StaffMember.Driver);
		return acquire(c_ReactionOwner, getTexturePath(driverID, StaffMember.Driver, zExpression));
	}

	#endregion

	#region Release

	public void ReleaseTextures(int zStaffID, StaffMember zMember)
	{
		release(ownerKey(zStaffID, zMember));
	}

	public void ReleaseTexturesForCurrentStaffMember(StaffMember zMember)
	{
		ReleaseTextures(getCurrentStaffID(zMember), zMember);
	}

	public void ReleaseTexturesForStig()
	{
		release(c_StigOwner);
	}

	public void ReleaseTextureForCurrentDriverReaction()
	{
		release(c_ReactionOwner);
	}

	#endregion

	#region Private

	private Texture acquire(string zOwner, string zPath)
	{
		List<string> paths;
		if (!m_ownedPaths.TryGetValue(zOwner, out paths))
		{
			paths = new List<string>();
			m_ownedPaths[zOwner] = paths;
		}

		Texture texture;
		if (!m_textures.TryGetValue(zPath, out texture))
		{
			texture = Resources.Load<Texture>(zPath);
			m_textures[zPath] = texture;
			m_textureOwnerCounts[zPath] = 0;
		}

		// An owner holds each path once, however often it asks for it.
		if (!paths.Contains(zPath))
		{
			paths.Add(zPath);
			m_textureOwnerCounts[zPath] = m_textureOwnerCounts[zPath] + 1;
		}
		return texture;
	}

	private void release(string zOwner)
	{
		List<string> paths;
		if (!m_ownedPaths.TryGetValue(zOwner, out paths))
		{
			return;
		}
		m_ownedPaths.Remove(zOwner);

		foreach (string path in paths)
		{
			int count = m_textureOwnerCounts[path] - 1;
			if (count > 0)
			{
				m_textureOwnerCounts[path] = count;
				continue;
			}

			Texture texture = m_textures[path];
			m_textures.Remove(path);
			m_textureOwnerCounts.Remove(path);
			if (texture != null)
			{
				Resources.UnloadAsset(texture);
			}
		}
	}

	private static string ownerKey(int zStaffID, StaffMember zMember)
	{
		return zMember.ToString() + ":" + zStaffID;
	}

	private static int getCurrentStaffID(StaffMember zMember)
	{
		rtmTeam team = rtmGameData.Instance.user.userTeam;
		switch (zMember)
		{
		case StaffMember.Driver:
			return team.driverID;
		case StaffMember.Mechanic:
			return team.mechanicID;
		default:
			return team.sponsorID;
		}
	}

	private static string getTexturePath(int zStaffID, StaffMember zMember, StaffExpression zExpression)
	{
		switch (zMember)
		{
		case StaffMember.Driver:
		{
			rtmDriver driver = rtmGameData.Instance.drivers.GetDriver(zStaffID);
			string portrait = (driver != null) ? driver.Portrait : null;
			return c_RacerFolder + portraitName(portrait, "Racer_", zStaffID) + "_" + zExpression.ToString();
		}
		case StaffMember.Mechanic:
		{
			rtmMechanic mechanic = rtmGameData.Instance.mechanics.GetMechanic(zStaffID);
			string portrait = (mechanic != null) ? mechanic.Portrait : null;
			return c_MechanicFolder + portraitName(portrait, "Mechanic_", zStaffID) + "_" + zExpression.ToString();
		}
		default:
		{
			// Sponsor ids are 1-based; the alias list is indexed from 0.
			string[] aliases = rcRTMStaffTexture.SponsorTextureAliases;
			int index = zStaffID - 1;
			string alias = (index >= 0 && index < aliases.Length) ? aliases[index] : "Sponsor_" + zStaffID;
			return c_SponsorFolder + alias;
		}
		}
	}

	/// <summary>
	/// The portrait column reads "0" when it is missing; the picture is then named after the id.
	/// </summary>
	private static string portraitName(string zPortrait, string zPrefix, int zStaffID)
	{
		if (string.IsNullOrEmpty(zPortrait) || zPortrait == "0")
		{
			return zPrefix + zStaffID;
		}
		return zPortrait;
	}

	#endregion
}
