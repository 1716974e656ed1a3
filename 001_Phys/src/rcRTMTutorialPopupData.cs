using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// extraMessages is not initialised here. It must be assigned before AddExtraMessage is called or
/// before the popup reads its Count.
/// </summary>
public class rcRTMTutorialPopupData : rcRTMOKPopupData
{
		public string	m_ButtonText;
		
		public bool		m_DisplayButton;
		
		public GameObject[] 	m_tweenObjects;
		
		public rcRTMTutorialPopup.HitEndOfTween		hitEnd;
		
		public Vector3	endOffSet;
		public Vector3 	startOffset;
		
		public bool		autoDestroyTween;
		public bool		dismissCharacterDuringTween;

        public bool instantTween    =  false;
		public bool autoAttachDismiss = false;

        public List<string> extraMessages;

        public void AddExtraMessage( string message )
		{
				extraMessages.Add( message );
		}
};
