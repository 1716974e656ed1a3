/*
 * Shows a challenge's title, increment text and progress during play. It reads CurrentValue
 * directly, with no roll-up, so e.g. 4 of 8 shows 4/8 and a half-filled bar.
 */
using UnityEngine;

public class rcChallengeElementInGame : MonoBehaviour
{
	private PlayerSettings.Challenge challenge = null;
	
	// ui text fields
	public UILabel challengeTitle;
	public UILabel desc;
	
	// improvements
	public UILabel progressLabel;
	public UIProgressBar progressBar;
	
	private void Awake()
	{

	}
	
	public void Init(PlayerSettings.Challenge zChallenge)
	{
		challenge = zChallenge;
		
		challengeTitle.text = challenge.Title;
		
		desc.text = challenge.IncrementText;

		
		progressLabel.text = string.Format("{0}/{1}", challenge.CurrentValue, challenge.TargetValue);
		progressBar.value = ((float)challenge.CurrentValue/(float)challenge.TargetValue);
	}
}
