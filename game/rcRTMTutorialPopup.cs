/*
 * Runs a tutorial popup whose message can step through extra pages and which can spotlight
 * existing UI objects. SetupPopup clones each given object into the common panel, hides the
 * original and adds a rcRTMTutorialPopupMover that moves the clone onto the original's position.
 * The mover fires DismissCharacter when the move starts and the data's hitEnd at the end.
 * ProcessInput shows one extra message per confirm or Escape press, then runs the OK handler once.
 * Dismiss deactivates the clones and PrepExit reactivates the originals, so the two arrays must
 * stay index-parallel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMTutorialPopup : rcRTMOKPopup
{
		private UILabel m_buttonLabel;
		private GameObject m_buttonGO;

		private GameObject[] m_tweenObjects;

		private GameObject[] m_tweenObjectClones;
	
		private rcRTMTutorialPopupMover mover;

		/// <summary>
		/// Holds the mover of the last clone set up; movers of earlier clones are not kept.
		/// </summary>
		public rcRTMTutorialPopupMover Mover { get { return mover; } }

		public delegate void HitEndOfTween(GameObject tweenedTarget);
		
		private HitEndOfTween hitEndOfTween;
		
		
		public rcRTMTutorialPopup(Transform zRoot):this (zRoot, null)
		{
		
		}
	
		public rcRTMTutorialPopup(Transform zRoot, CommonScreenUI _commonUI):base(zRoot,_commonUI)
		{

				m_buttonGO = Panel.transform.Find("Button_OK").gameObject;
				m_buttonLabel = Panel.transform.Find("Button_OK/Label").GetComponent<UILabel>();
		}
	

		/// <summary>
		/// Index of the next extra message to show, reset to 0 by each SetupPopup.
		/// </summary>
		int m_messageIndex;
	 	public override void SetupPopup(rcRTMPopupDataBase zData)
		{
				base.SetupPopup(zData);
		        m_messageIndex=0;
				Progress = 0;

				CommonPanel.transform.localPosition = CommonPanelStart;
				Panel.transform.localPosition  = CommonPanelStart;

				CommonTeamPanel.transform.localPosition = CommonTeamPanelStart;
			
				rcRTMTutorialPopupData thisData = zData as rcRTMTutorialPopupData;
			
				m_titleLabel.text = thisData.m_TitleText.ToUpper();
				m_originalTitle = thisData.m_OriginalTitleText.ToUpper();
				m_messageLabel.text = thisData.m_MessageText;
				
				m_buttonGO.SetActive(thisData.m_DisplayButton);
				
				m_buttonLabel.text = thisData.m_ButtonText;
				OKButtonPressed = thisData.m_OKButtonPressed;

		        m_extraMessages = thisData.extraMessages;

				NotifyCommonScreen = true;
			
				// Originals hidden by the previous setup are shown again before the array is
				// replaced, or nothing would restore them.
				if(m_tweenObjects != null)
				{
						foreach(GameObject tweenObject in m_tweenObjects)
						{
								if(tweenObject != null) {
									tweenObject.SetActive(true);
								}
						}
				}
				
				m_tweenObjects = thisData.m_tweenObjects;
				
			
				NotifyCommonScreen = true;
				
		
				if(m_tweenObjects != null)
				{
						m_tweenObjectClones = new GameObject[m_tweenObjects.Length];				
						// Clones stack downward: the first at y -100, the next at -130, then -160,
						// each shifted by the data's startOffset.
						float yOffset = -100f;
					
						for( int i = 0; i<m_tweenObjects.Length; ++i)
						{
								m_tweenObjectClones[i] = GameObject.Instantiate(m_tweenObjects[i]) as GameObject;
								m_tweenObjectClones[i].name = m_tweenObjectClones[i].name+"tutorial clone";
								// The clone is already a copy, so the original can be hidden;
								// PrepExit or the next SetupPopup shows it again.
								m_tweenObjects[i].SetActive(false);

								
		
								// A resizer that has already resized is disabled and removed from
								// the clone only.
								rcGradientResizer gradientResizer = m_tweenObjectClones[i].GetComponent<rcGradientResizer>();
								if(gradientResizer && gradientResizer.HasResized)
								{
										gradientResizer.Disable();
										GameObject.Destroy(gradientResizer);
								}

								rcRTMButtonHighlight[] highlightControllers = m_tweenObjects[i].GetComponentsInChildren<rcRTMButtonHighlight>(true);
								rcRTMButtonHighlight[] highlightControllersClone = m_tweenObjectClones[i].GetComponentsInChildren<rcRTMButtonHighlight>(true);

								// Only the first highlight controller on each side is matched: its
								// tint is copied and the clone's controller is initialised again.
								if(highlightControllers.Length > 0 && highlightControllersClone.Length > 0)
								{
										highlightControllersClone[0].m_tintColour = highlightControllers[0].m_tintColour;
										highlightControllersClone[0].Initialise();
								}

								rcRTMButton confirmButton = m_buttonGO.GetComponent<rcRTMButton>();
								// Buttons anywhere in the clone report to the OK button's click
								// list; the clone's own root button is overwritten further down
								// with the original's list.
								foreach(rcRTMButton button in m_tweenObjectClones[i].GetComponentsInChildren<rcRTMButton>(true))
								{
										button.OnClickList = confirmButton.OnClickListGetter;
								}

								foreach(BoxCollider collider in m_tweenObjectClones[i].GetComponentsInChildren<BoxCollider>(true))
								{
										collider.enabled = true;
								}
							
								// Stays 0 when the clone has no UIWidget, which leaves x at 0
								// before startOffset.
								int widgetWidth = 0;
								UIWidget widget = m_tweenObjectClones[i].GetComponent<UIWidget>();
							
								if(widget != null)
								{
										// The clone is drawn at depth 40 and each direct child
										// keeps its offset from the parent, so a child at 12 under
										// a parent at 10 becomes 42.
										widget.depth = 40;
																
										foreach(Transform childTransform in widget.gameObject.transform)
										{
												UIWidget oldParentWidget = m_tweenObjects[i].GetComponent<UIWidget>();
												int oldParentWidgetDepth = oldParentWidget != null ? oldParentWidget.depth : 0;
												
												
												UIWidget clonedChildPanel = childTransform.gameObject.GetComponent<UIWidget>();
												
												if(clonedChildPanel)
												{
														int originalDepth = clonedChildPanel.depth - oldParentWidgetDepth;
														clonedChildPanel.depth = widget.depth + originalDepth;
												}
										}
										
										// This is the sum of the x and z drawing dimensions; with
										// 0 and 200 it is 200, which places the clone at x -100.
										widgetWidth = (int)(widget.drawingDimensions.x + widget.drawingDimensions.z);
								}
						
								
								
								// Reparenting changes the local scale, so scale and rotation are
								// copied from the original afterwards.
								m_tweenObjectClones[i].transform.parent = CommonPanel.transform;
								m_tweenObjectClones[i].transform.localScale = m_tweenObjects[i].transform.localScale;
								m_tweenObjectClones[i].transform.rotation = m_tweenObjects[i].transform.rotation;
								
								m_tweenObjectClones[i].transform.localPosition = new Vector3(widgetWidth*-0.5f, yOffset, 0f)+thisData.startOffset;
								mover = m_tweenObjectClones[i].AddComponent<rcRTMTutorialPopupMover>();
								rcRTMButton clickScript = m_tweenObjectClones[i].GetComponent<rcRTMButton>();



                                // Set in each pass from the same data flag, so it only changes
                                // when there are tween objects.
                                blockEarlyTeamOut = (!thisData.dismissCharacterDuringTween);

								if(clickScript != null)
								{									
										clickScript.OnClickList = m_tweenObjects[i].GetComponent<rcRTMButton>().OnClickListGetter;
										m_tweenObjectClones[i].GetComponent<Collider>().enabled = true;
								}

							
							   // DismissCharacter is the mover's started-tween callback, so the
							   // character leaves as soon as the clone begins moving.
							   mover.Initialise(m_tweenObjects[i], thisData.hitEnd, thisData.autoDestroyTween, DismissCharacter);
								m_tweenObjectClones[i].gameObject.SetActive(true);
								yOffset = yOffset - 30f;
						}
				}

				NotifyCommonScreen = true;

				//special case because some tutorials don't have ok button, but will be destroyed when hitting anywhere on the screen. Instead of editing every location
				//where this popup is used, this option autoattaches an ok destroy call, so that wherever you tap to dismiss will cause the destroy
				if( thisData.autoAttachDismiss && OKButtonPressed == null )
				{
						OKButtonPressed = Dismiss;
				}


				//HACK: run through the widgets' glow textures to make sure they match sizes. Can't think of a better way to do this for now
				if(m_tweenObjects != null)
				{
            
            for(int i = 0; i<m_tweenObjects.Length; ++i)
            {
                // Objects are matched by name; because the arrays are index-parallel, the same
                // index finds the clone's glow child.
                if
                (
                m_tweenObjects[i].name == "a_Button_PitStops" ||
				   m_tweenObjects[i].name == "f_Button_Aggressive" ||
				    m_tweenObjects[i].name == "d_Button_Cautious"
                )
                {
                    {
                        Transform originalGlowTransform = m_tweenObjects[i].transform.Find("button_glow");
                        Transform clonedGlowTransform = m_tweenObjectClones[i].transform.Find("button_glow");
                        
                        if(originalGlowTransform != null && clonedGlowTransform != null)
                        {
                            clonedGlowTransform.localScale  = originalGlowTransform.localScale;
                        }
                    }
                }
            }
				}
				
		}
		
	 
		public override void ProcessInput(List<rcRTMButton.eButton> onClicks)
		{
				base.ProcessInput (onClicks);
				// Escape counts as confirm here. With two extra messages, the first press shows
				// message 0, the second shows message 1 and the third runs the OK handler.
				if( onClicks.Contains( rcRTMButton.eButton.TutorialConfirm ) || Input.GetKeyDown( KeyCode.Escape ) )
				{

						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

						if( m_messageIndex >= m_extraMessages.Count )
						{
						    if(OKButtonPressed != null)
						    {
                                // Any title containing BUY is logged under one fixed label.
                                if(m_originalTitle.Contains("BUY"))
                                {
                                    rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "TutorialContinueButton_Clicked", "BUY_Car", 0);

                                }
                                else
                                {
						            rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "TutorialContinueButton_Clicked", m_originalTitle, 0);
                                }
								OKButtonPressed();
								OKButtonPressed = null; // was leaving the button active it seemed to do this thrice perhaps due to live where it apperas twice with one being the original
						    }
						    else
						    {
						    }
						}
						else
						{
								ChangeMainText( m_extraMessages[m_messageIndex] );
								++m_messageIndex;
						}
				}
		}
	
		
		IEnumerator setInitialRepairState()
		{
				yield return new WaitForEndOfFrame();		
		}

		void TurnOnTarget(GameObject target)
		{
				target.SetActive(true);
		}
	

		void OnDisable()
		{
				// The mover reference is dropped only when that mover has blockDestroy set.
				if(mover && mover.blockDestroy)
				{
						mover = null;
				}
		}
		
		public void GetTutorialOrigin(out Vector3 zOrigin)
		{
				// Returns the world position of the OK button object.
				zOrigin = m_buttonGO.transform.position;
		}
	
		public void ToggleButton( bool zEnabled )
		{
				m_buttonGO.SetActive(zEnabled);
		}
	

		public void ChangeMainText(string s)
		{
				m_messageLabel.text = s;
		}
		
    	/// <summary>
    	/// Replaced by the data's list in each SetupPopup; its Count decides when confirm runs the
    	/// OK handler.
    	/// </summary>
    	private List<string> m_extraMessages = new List<string>();

		protected override void update(float zDT)
		{
		
			base.update (zDT);			
		}

		public override void Dismiss()
		{
				base.Dismiss();
				// Deactivating a clone triggers its mover's OnDisable, which fires any pending
				// hitEnd and destroys the clone, so each slot is cleared.
				if(m_tweenObjectClones != null)
				{
						for(int i = 0; i<m_tweenObjectClones.Length; ++i)
						{
								if(m_tweenObjectClones[i] != null)
								{
										m_tweenObjectClones[i].SetActive(false);
										m_tweenObjectClones[i] = null;
								}
						}
				}
		}
		
		public override void PrepExit()
		{
				base.PrepExit();
				// Originals are shown again and released, so a later SetupPopup finds nothing left
				// to restore.
				if(m_tweenObjects != null)
				{
						for(int i = 0; i<m_tweenObjects.Length; ++i)
						{
								if(m_tweenObjects[i] != null)
								{
										m_tweenObjects[i].SetActive(true);
										m_tweenObjects[i] = null;
								}
						}
				}
		}
};
