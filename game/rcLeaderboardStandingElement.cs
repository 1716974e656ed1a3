/*
 * Holds the widgets of one leaderboard row; it has no behaviour of its own.
 */
using UnityEngine;


public class rcLeaderboardStandingElement : MonoBehaviour
{
	public UILabel pos;
	
	public UITexture picture;
	public UILabel playerName;
	public UILabel score;
}
