// Stand-in for the Google Analytics v3 plug-in's tracker component (headless): no network; every hit is printed.
using UnityEngine;

/// <summary>
/// Each hit is only printed, tagged "(no session)" before StartSession; the real tracker sends hits
/// to Google Analytics.
/// </summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
	private bool m_SessionStarted;
	private string m_UserId;

	public void StartSession()
	{
		m_SessionStarted = true;
		Debug.Log("[GoogleAnalytics stand-in] session started");
	}

	public void SetUserIDOverride(string zUserId)
	{
		m_UserId = zUserId;
		Debug.Log("[GoogleAnalytics stand-in] user id " + zUserId);
	}

	public void LogScreen(AppViewHitBuilder zBuilder)
	{
		Send("screen", zBuilder.Describe());
	}

	public void LogEvent(EventHitBuilder zBuilder)
	{
		Send("event", zBuilder.Describe());
	}

	public void LogSocial(SocialHitBuilder zBuilder)
	{
		Send("social", zBuilder.Describe());
	}

	public void LogException(ExceptionHitBuilder zBuilder)
	{
		Send("exception", zBuilder.Describe());
	}

	public void LogTransaction(TransactionHitBuilder zBuilder)
	{
		Send("transaction", zBuilder.Describe());
	}

	public void LogItem(ItemHitBuilder zBuilder)
	{
		Send("item", zBuilder.Describe());
	}

	private void Send(string zKind, string zFields)
	{
		Debug.Log("[GoogleAnalytics stand-in] " + zKind + (m_SessionStarted ? string.Empty : " (no session)") + ": " + zFields);
	}
}
