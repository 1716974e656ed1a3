using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first carousel of the Go Race screen (rcGoRace_CarouselManager.m_Carousels[0]): one card per
/// category. Winning the first championships opens new categories, and the screen asks this
/// carousel to show it: the row scrolls to the new cards and their padlocks open
/// (rcGoRace_ChampionshipUnlockedStarted_V2 on each card's UnlockedStarted display). Cards 1 and 2
/// are the ZalneRen and speedway categories, cards 3 and 4 the classics.
/// </summary>
public class rcGoRace_MainCarouselManager : rcRTMCarouselManager
{
	private static readonly int[] s_ZalneRenSpeedwayCards = new int[] { 1, 2 };
	private static readonly int[] s_ClassicsCards = new int[] { 3, 4 };

	/// <summary>
	/// Seconds the screen is shown before the row starts moving.
	/// </summary>
	public float m_PauseBeforeUnlock = 1.0f;

	private List<int[]> m_pendingUnlocks = new List<int[]>();
	private bool m_unlockRunning;

	private rcGoRace_CarouselManager.ChampState[] m_cardStates = new rcGoRace_CarouselManager.ChampState[0];
	private int m_prevFocusIndex = -1;

	/// <summary>
	/// Sets up every card (its displays and their setters) once the carousel exists.
	/// </summary>
	public override void Initialise(rcGameController zController, Camera zCamera)
	{
		base.Initialise(zController, zCamera);

		// The cards' children count as active for the component lookups only while the 3D root
		// is on.
		if (m_3DRoot != null)
		{
			m_3DRoot.SetActive(true);
		}
		foreach (rcRTMCarouselItem2 item in m_Carousel.m_CarouselItems)
		{
			rcGoRace_ChampionshipButton card = item as rcGoRace_ChampionshipButton;
			if (card != null)
			{
				card.Initialise();
			}
		}
		if (m_3DRoot != null)
		{
			m_3DRoot.SetActive(false);
		}
	}

	public override void Activate(bool zReset, int zStartIndex = 0)
	{
		if (zReset)
		{
			setupCards();
		}
		base.Activate(zReset, zStartIndex);
	}

	public override void Deactivate(bool zOnAwake)
	{
		// Textures are loaded only by setupCards, so the pass made while the screen is set up has
		// nothing to give back.
		if (!zOnAwake)
		{
			foreach (rcRTMCarouselItem2 item in m_Carousel.m_CarouselItems)
			{
				rcGoRace_ChampionshipButton card = item as rcGoRace_ChampionshipButton;
				if (card != null)
				{
					card.ReleaseStateTextures();
					card.SetHighlightActive(false);
				}
			}
		}
		base.Deactivate(zOnAwake);
	}

	public void DoZalneRenSpeedwayUnlock()
	{
		m_pendingUnlocks.Add(s_ZalneRenSpeedwayCards);
	}

	public void DoClassicsUnlock()
	{
		m_pendingUnlocks.Add(s_ClassicsCards);
	}

	/// <summary>
	/// True from an unlock request until its animation has finished, so the screen holds other
	/// animations and input back meanwhile.
	/// </summary>
	public bool IsAnimatingSoon()
	{
		return m_unlockRunning || m_pendingUnlocks.Count > 0;
	}

	public override bool IsRunningAnimation()
	{
		return IsAnimatingSoon();
	}

	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);

		rcRTMCarouselItem2[] items = m_Carousel.m_CarouselItems;
		for (int i = 0; i < items.Length && i < m_cardStates.Length; i++)
		{
			rcGoRace_ChampionshipButton card = items[i] as rcGoRace_ChampionshipButton;
			if (card == null)
			{
				continue;
			}
			if (m_prevFocusIndex != FocusItemIndex)
			{
				card.UpdateStateView(m_cardStates[i], i == FocusItemIndex);
			}
			card.SetHighlightActive(i == FocusItemIndex);
		}
		m_prevFocusIndex = FocusItemIndex;

		if (!m_unlockRunning && m_pendingUnlocks.Count > 0 && gameObject.activeInHierarchy)
		{
			int[] cards = m_pendingUnlocks[0];
			m_pendingUnlocks.RemoveAt(0);
			StartCoroutine(runUnlock_Coroutine(cards));
		}
	}

	private IEnumerator runUnlock_Coroutine(int[] zCards)
	{
		m_unlockRunning = true;
		SetCarouselAllowInput(false);

		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(m_PauseBeforeUnlock));

		ChangeSelection(zCards[0]);
		while (m_Carousel.IsMoving)
		{
			yield return null;
		}

		foreach (int cardIndex in zCards)
		{
			if (cardIndex >= m_Carousel.m_CarouselItems.Length)
			{
				continue;
			}
			rcGoRace_ChampionshipButton card = m_Carousel.m_CarouselItems[cardIndex] as rcGoRace_ChampionshipButton;
			if (card == null)
			{
				continue;
			}
			GameObject display = card.m_displayStates[(int)rcGoRace_CarouselManager.ChampState.UnlockedStarted];
			rcGoRace_ChampionshipUnlockedStarted_V2 setter = (display != null) ? display.GetComponent<rcGoRace_ChampionshipUnlockedStarted_V2>() : null;
			if (setter != null)
			{
				yield return StartCoroutine(setter.RunChampionshipUnlockAnim());
			}
		}

		SetCarouselAllowInput(true);
		m_unlockRunning = false;
	}

	/// <summary>
	/// A category card shows its started side; the ZalneRen slalom final card stays locked until the
	/// slalom challenge has been unlocked.
	/// </summary>
	private void setupCards()
	{
		rcRTMCarouselItem2[] items = m_Carousel.m_CarouselItems;
		m_cardStates = new rcGoRace_CarouselManager.ChampState[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			rcGoRace_CarouselManager.ChampState state = rcGoRace_CarouselManager.ChampState.UnlockedStarted;
			rcGoRaceBtnAction_ZalneRenSelect zalneRenAction = items[i].GetComponent<rcGoRaceBtnAction_ZalneRenSelect>();
			if (zalneRenAction != null && zalneRenAction.m_EventType == rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.SlalomFinal
				&& !rcObjectMgr.playerSettings.zalneRenSlalomChallengeUnlocked)
			{
				state = rcGoRace_CarouselManager.ChampState.Locked;
			}
			m_cardStates[i] = state;

			rcGoRace_ChampionshipButton card = items[i] as rcGoRace_ChampionshipButton;
			if (card == null)
			{
				continue;
			}
			card.ActivateDisplay(state);
			card.LoadStateTextures();
			card.InitialiseStates();
		}

		UpdateItems();

		for (int i = 0; i < items.Length; i++)
		{
			rcGoRace_ChampionshipButton card = items[i] as rcGoRace_ChampionshipButton;
			if (card != null)
			{
				card.UpdateStateView(m_cardStates[i], i == FocusItemIndex);
			}
		}
		m_prevFocusIndex = FocusItemIndex;
	}
}
