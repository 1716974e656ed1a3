/*
 * Holds what rcRTMTutorialPopup.SetupPopup reads: button text and visibility, objects to clone,
 * the end-of-tween callback, start offset, flags and extra messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcRTMTutorialPopupData : rcRTMOKPopupData
{
		public string	m_ButtonText;
		
		public bool		m_DisplayButton;
		
		public GameObject[] 	m_tweenObjects;
		
		public rcRTMTutorialPopup.HitEndOfTween		hitEnd;
		
		public Vector3	endOffSet;
		/// <summary>
		/// Added to each clone's start position after the width shift and the 30-unit stacking.
		/// </summary>
		public Vector3 	startOffset;
		
		public bool		autoDestroyTween;
		/// <summary>
		/// False sets the popup's blockEarlyTeamOut.
		/// </summary>
		public bool		dismissCharacterDuringTween;

        public bool instantTween    =  false;
		public bool autoAttachDismiss = false;

        public List<string> extraMessages;

		public rcRTMTutorialPopupData(string zOriginalTitleText, string zMessageText, string zButtonText, bool zDisplayButton,
				rcRTMStaffTextureManager.StaffMember _member, int _index = 0, GameObject[] zTweenObjects = null,
				rcRTMTutorialPopup.HitEndOfTween zHitEnd = null, bool zAutoDestroyTween = true, bool zDismissCharacterDuringTween = true)
				: base(zOriginalTitleText, zMessageText, zButtonText, _member, _index)
		{
				m_ButtonText = zButtonText;
				m_DisplayButton = zDisplayButton;
				m_tweenObjects = zTweenObjects;
				hitEnd = zHitEnd;
				autoDestroyTween = zAutoDestroyTween;
				dismissCharacterDuringTween = zDismissCharacterDuringTween;
				// Starts empty, so the first confirm runs the OK callback unless messages are
				// added.
				extraMessages = new List<string>();
		}

        /// <summary>
        /// Each message adds one more confirm before the OK callback runs.
        /// </summary>
        public void AddExtraMessage( string message )
		{
				extraMessages.Add( message );
		}
};
