using UnityEngine;

/// <summary>
/// What a Go Race card does when it is chosen. Each card carries one action component;
/// rcGoRace_ChampionshipButton finds it with GetComponent and rcGoRace_CarouselManager runs it
/// when the card is selected.
/// </summary>
public abstract class rcBaseGoRaceBtnAction : MonoBehaviour
{
	public abstract void DoAction();
}
