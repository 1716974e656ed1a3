using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcEventMgr : MonoBehaviour
{
    [Serializable]
    public class DefaultAudioSourceSettings
    {
        public rcAction.PlaybackType type;
        public AudioSource sourceSettings;
    }

    private enum AudioCommand
    {
        Stop  = 0,
        Pause = 1,
        Resume = 2,
        ReleasePaused = 3
    }

    public DefaultAudioSourceSettings[] defaultAudioSourceSettings;

    AudioSource defaultAudioSrc;

    Dictionary<string, rcActionList> eventTable = new Dictionary<string, rcActionList>();
    List<rcActionList> startedActions = new List<rcActionList>();
    Dictionary<string, bool> stoppedEvents = new Dictionary<string,bool>();

    bool bPreloadAllEvents = false;
    bool canStartAnyNewActionList = true;

    float m_mainMasterVolume = 1.0f;
    List<float> m_masterVolumes = new List<float>();

    List<rcActionList> actionsToRemove = new List<rcActionList>();
    [HideInInspector]
    public List<rcAction> currentAudioActions;

    [HideInInspector]
    public List<string> canStartSpecificActionList;

    [HideInInspector]
    public bool ShowVOClashes;

    private void Awake()
    {
        defaultAudioSrc = gameObject.AddComponent<AudioSource>();
        currentAudioActions = new List<rcAction>();
        canStartSpecificActionList = new List<string>();

        for ( int i = 0; i < (int)rcAction.AudioType.NUM_AUDIO_TYPES; ++i )
        {
            m_masterVolumes.Add( 1.0f );
        }
    }

    public float GetSubmixVolume( rcAction.AudioType mixType )
    {
        return m_masterVolumes[(int)mixType];
    }

    public void SetSubmixVolume( rcAction.AudioType mixType, float volume ) 
    {
        m_masterVolumes[(int)mixType] = Mathf.Clamp01( volume );
    }

    public void Clear()
    {
        eventTable.Clear();
        AudioSource[] srcList = GetComponents<AudioSource>();
        foreach(AudioSource src in srcList)
        {
            src.clip = null;
        }
    }

    // disable all our audio sources if/when we get destroyed
    void OnDestroy()
    {
        AudioSource[] srcList = gameObject.GetComponentsInChildren<AudioSource>();
        foreach(AudioSource src in srcList)
        {
            src.enabled = false;
        }
    }
    void Start()
    {
        if(bPreloadAllEvents)
        {
            UnityEngine.Object[] ret = Resources.LoadAll("Events", typeof(rcActionList));
            if(ret != null && ret.Length > 0)
            {
                foreach(UnityEngine.Object obj in ret)
                {
                    rcActionList actionList = obj as rcActionList;
                    if(actionList != null)
                    {
                        eventTable[obj.name] = actionList;
                    }
               }
           }
        }
    }

    public void ClearActiveActionLists()
    {
        startedActions.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        // remove any completed audio sources from the current audio actions list
        CleanupCurrentlyPlayingAudioActions();

        // update our started actions list
        actionsToRemove.Clear();
        for(int i = 0; i < startedActions.Count; i++)
        {
            rcActionList actionList = startedActions[i];
            bool bAllSoundsFinished = AllSoundsFinished(actionList);

            bool bRemove = true;
            // clear clip reference on all child actions
            for(int j = 0; j < actionList.actions.Count; j++)
            {
                rcAction action = actionList.actions[j];
                if(action.currentSrc != null)
                {
                    bRemove = false;
                    if(bAllSoundsFinished)
                    {
                        action.currentSrc.clip = null;
                    }
                }
            }
            if(bRemove || bAllSoundsFinished)
            {
                actionsToRemove.Add(actionList);

                // add the action list to our stopped events
                stoppedEvents[actionList.name] = true;
            }
        }

        for(int i = 0; i < actionsToRemove.Count; i++)
        {
            startedActions.Remove(actionsToRemove[i]);
        }
        actionsToRemove.Clear();
    }

    public void UnloadAllStoppedSounds()
    {
        List<string> eventsToRemove = new List<string>();
        foreach(string id in stoppedEvents.Keys)
        {
            // make sure it didn't get started since we stopped it
            bool bEventIsPlaying = false;
            foreach(rcActionList actionList in startedActions)
            {
                if(actionList.name.Equals(id))
                {
                    bEventIsPlaying = true;
                }
            }

            if(!bEventIsPlaying)
            {
                if(eventTable.ContainsKey(id))
                {
                    eventTable.Remove(id);
                }

                eventsToRemove.Add(id);
            }
        }

        foreach(string id in eventsToRemove)
        {
            stoppedEvents.Remove(id);
        }

        // kill any AudioSource that doesn't have a clip anymore
        foreach(Transform child in transform)
        {
            if(child.GetComponent<AudioSource>().clip == null)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void RecycleAudioSource(AudioSource src)
    {
        foreach(rcActionList actionList in startedActions)
        {
            foreach(rcAction action in actionList.actions)
            {
                if(action.currentSrc == src)
                {
                    action.currentSrc = null;
                }
            }
        }
    }

    // Stop
    public void Stop(rcActionList actionList)
    {
        if(actionList == null)
            return;

        for(int i = 0; i < actionList.actions.Count; ++i)
        {
            if(actionList.actions[i] != null)
            {
                actionList.actions[i].Stop();
            }
        }
        actionList.done = true;
    }

    public void SetMainMasterVolume( float volume )
    {
        m_mainMasterVolume = Mathf.Clamp01( volume );
    }

    public float GetMainMasterVolume()
    {
        return m_mainMasterVolume;
    }

    public void SetMasterVolume( rcAction.AudioType type, float volume )
    {
        m_masterVolumes[(int)type] = Mathf.Clamp01( volume );

        for (int i = 0; i < currentAudioActions.Count; ++i)
        {
            currentAudioActions[i].UpdateVolume();
        }
    }

    public float GetMasterVolume( rcAction.AudioType type )
    {
        return m_masterVolumes[(int)type];
    }

    public float GetMixedVolume( rcAction.AudioType type )
    {
        return m_mainMasterVolume * m_masterVolumes[(int)type];
    }

    public void SetVolume(rcActionList actionList, float volume)
    {
        if(actionList != null)
        {
            for(int i =0; i < actionList.actions.Count; ++i )
            {
                actionList.actions[i].SetVolume(volume);
            }
        }
    }

    public void SetPitch(rcActionList actionList, float pitch)
    {
        if(actionList != null)
        {
            for(int i =0; i < actionList.actions.Count; ++i )
            {
                actionList.actions[i].SetPitch(pitch);
            }
        }
    }

    public float GetVolume(rcActionList actionList)
    {
        float volume = 0.0f;

        if(actionList != null)
        {
            for(int i =0; i < actionList.actions.Count; ++i )
            {
                volume = (actionList.actions[i].GetVolume() > volume) ? actionList.actions[i].GetVolume() : volume;
             }
        }

        return volume;
    }

    public float GetPlaybackVolume(rcActionList actionList)
    {
        float volume = 0.0f;

        if(actionList != null)
        {
            for(int i =0; i < actionList.actions.Count; ++i )
            {
                volume = (actionList.actions[i].GetPlaybackVolume() > volume) ? actionList.actions[i].GetPlaybackVolume() : volume;
            }
        }

        return volume;
    }

    public bool IsPlaying(rcActionList actionList)
    {
        if(actionList != null)
        {
            return !AllSoundsFinished(actionList);
        }
        else
        {
            return false;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            PauseAllPlayingAudio();
        }
        else
        {
            ResumeAllPlayingAudio();
        }
    }

    // AllSoundsFinished
    public bool AllSoundsFinished(rcActionList actionList)
    {
        bool bAllSoundsFinished = true;

        if(actionList != null)
        {
            for(int i = 0; i < actionList.actions.Count; i++)
            {
                rcAction action = actionList.actions[i];
                if(action != null)
                {
                    if(action.currentSrc != null)
                    {
                        if(action.currentSrc.isPlaying || !action.done || action.Paused())
                        {
                            bAllSoundsFinished = false;
                            break;
                        }
                    }
                }
            }
        }

        return bAllSoundsFinished;
    }

    public rcActionList FindActionList(string eventId)
    {
        rcActionList actionList = null;
        if(!bPreloadAllEvents)
        {
            if(!eventTable.ContainsKey(eventId))
            {

                string path = "Events/" + eventId;
                actionList = Resources.Load(path) as rcActionList;
                if(actionList != null)
                {
                    eventTable[eventId] = actionList;
                }
            }
        }

        // search the action table
        if(eventTable.ContainsKey(eventId))
        {   
            actionList = eventTable[eventId];           
        }

        return actionList;
    }

    public void RemoveEvent(string eventId)
    {
        // search the action table
        if(eventTable.ContainsKey(eventId))
        {
            eventTable.Remove(eventId);
        }
    }

    public rcActionList Fire(string eventId, float volume)
    {
        rcActionList actionList = Fire(eventId);
        if(actionList != null)
        {
            actionList.volume = volume;
        }

        return actionList;
    }
    public void FireAfterDelay(string eventId, float delay)
    {

        StartCoroutine(DelayFire(eventId, delay));
    }

    IEnumerator DelayFire(string eventId, float delay)
    {
        yield return new WaitForSeconds(delay);

        Fire(eventId);
    }

    public rcActionList Fire(string eventId)
    {
        if ( CanPlayActionList( eventId ) == false )
        {
#if UNITY_EDITOR
            Debug.Log( "Action List Blocked: " + eventId );
#endif
            return null;
        }

        return Fire(eventId, gameObject);
    }

    public rcActionList Fire(string eventId, GameObject obj, float volume)
    {  
        rcActionList actionList = Fire(eventId, obj);
        if(actionList != null)
        {
            actionList.volume = Mathf.Clamp01( volume );
        }

        return actionList;
    }

    public rcActionList Fire(string eventId, GameObject obj)
    {   
        if ( CanPlayActionList( eventId ) == false )
        {
#if UNITY_EDITOR
            Debug.Log( "Action List Blocked: " + eventId );
#endif
            return null;
        }
        
        // search the action table
        rcActionList actionList = FindActionList(eventId);
        
        if(actionList == null)
        {
            return null;
        }

        actionList = actionList.InitialiseCopy();
        eventTable[eventId] = actionList;

        // async version!
        StartCoroutine(ExecuteAsync(actionList, obj));
        startedActions.Add(actionList);
        return actionList;
    }

    // Async async execution of an actionlist
    IEnumerator ExecuteAsync(rcActionList actionList, GameObject obj)
    {
        foreach(rcAction action in actionList.actions)
        {
            // execute!
            action.Execute(obj);

            // keep updating until the action is finished
            while(!action.done)
            {
                action.Update();

                yield return new WaitForEndOfFrame();
            }

            if(actionList.done)    
                break;
        }
    }

    public bool AreAnyCurrentlyPlayingSoundsOfType(rcAction.AudioType audioType, out rcAction firstMatchingAction)
    {
        firstMatchingAction = null;

        if ( null == currentAudioActions )
        {
            return false;
        }

        for (int i = 0; i < currentAudioActions.Count; ++i)
        {
            if ( currentAudioActions[i].userParams.audioType == audioType )
            {
                if ( currentAudioActions[i].currentSrc && currentAudioActions[i].currentSrc.isPlaying )
                {
                    firstMatchingAction = currentAudioActions[i];
                    return true;
                }
            }
        }

        return false;
    }

    public void CleanupCurrentlyPlayingAudioActions()
    {
        if ( null == currentAudioActions )
        {
            return;
        }

        for (int i = currentAudioActions.Count - 1; i >= 0; --i)
        {
            if ( false == currentAudioActions[i].currentSrc || false == currentAudioActions[i].currentSrc.isPlaying )
            {
                if ( false == currentAudioActions[i].Paused() )
                {
                    currentAudioActions.RemoveAt( i );
                }
            }
        }
    }

    bool CanPlayActionList( string actionListName )
    {
        if ( canStartAnyNewActionList )
        {
            return true;
        }

        if ( canStartSpecificActionList.Contains( actionListName ) )
        {
            return true;
        }

        return false;
    }

    public void EnableCanStartAnyNewActionList()
    {
        canStartAnyNewActionList = true;
    }

    public void DisableCanStartAnyNewActionList() 
    {
        canStartAnyNewActionList = false;
        canStartSpecificActionList.Clear();
    }

    #region Start / Stop / Pause / Resume
    public void StopAllPlayingAudio()
    {
        CommandAudioActions( AudioCommand.Stop );
    }

    public void StopAllPlayingAudioExcept( rcAction.AudioType audioTypeException )
    {
        CommandAudioActionsExcept( AudioCommand.Stop, audioTypeException );
    }

    public void StopAllPlayingAudioExcept( rcAction.AudioType audioTypeException, rcAction.AudioType audioTypeException2 )
    {
        CommandAudioActionsExcept( AudioCommand.Stop, audioTypeException, audioTypeException2 );
    }

    public void StopAllPlayingAudioOfType( rcAction.AudioType audioType )
    {
        CommandAudioActionsOfType( AudioCommand.Stop, audioType );
    }

    public void PauseAllPlayingAudio()
    {
        CommandAudioActions( AudioCommand.Pause );
    }

    public void PauseAllPlayingAudioExcept( rcAction.AudioType audioTypeException )
    {
        CommandAudioActionsExcept( AudioCommand.Pause, audioTypeException );
    }

    public void PauseAllPlayingAudioExcept( rcAction.AudioType audioTypeException, rcAction.AudioType audioTypeException2 )
    {
        CommandAudioActionsExcept( AudioCommand.Pause, audioTypeException, audioTypeException2 );
    }

    public void PauseAllPlayingAudioOfType( rcAction.AudioType audioType )
    {
        CommandAudioActionsOfType( AudioCommand.Pause, audioType );
    }

    public void ResumeAllPlayingAudio()
    {
        CommandAudioActions( AudioCommand.Resume );
    }

    public void ResumeAllPlayingAudioExcept( rcAction.AudioType audioTypeException )
    {
        CommandAudioActionsExcept( AudioCommand.Resume, audioTypeException );
    }

    public void ResumeAllPlayingAudioOfType( rcAction.AudioType audioType )
    {
        CommandAudioActionsOfType( AudioCommand.Resume, audioType );
    }

    public void ReleaseAllPausedAudio()
    {
        CommandAudioActions( AudioCommand.ReleasePaused );
    }

    void DoAudioCommand( rcAction action, AudioCommand command )
    {
        switch ( command )
        {
        case AudioCommand.Stop:
            action.Stop();
            break;

        case AudioCommand.Pause:
            action.Pause();
            break;

        case AudioCommand.Resume:
            action.Resume();
            break;

        case AudioCommand.ReleasePaused:
            action.ReleasePaused();
            break;
        }
    }

    void CommandAudioActions( AudioCommand command )
    {
        if ( null == currentAudioActions )
        {
            return;
        }

        for (int i = currentAudioActions.Count - 1; i >= 0; --i)
        {
            if ( currentAudioActions[i].currentSrc )
            {        
                DoAudioCommand( currentAudioActions[i], command );
            }
        }
    }

    void CommandAudioActionsExcept( AudioCommand command, rcAction.AudioType audioTypeException )
    {
        CommandAudioActionsExcept( command, audioTypeException, audioTypeException );
    }

    void CommandAudioActionsExcept( AudioCommand command, rcAction.AudioType audioTypeException, rcAction.AudioType audioTypeException2 )
    {
        if ( null == currentAudioActions )
        {
            return;
        }

        for (int i = currentAudioActions.Count - 1; i >= 0; --i)
        {
            if ( currentAudioActions[i].currentSrc && currentAudioActions[i].userParams.audioType != audioTypeException && currentAudioActions[i].userParams.audioType != audioTypeException2 )
            {        
                DoAudioCommand( currentAudioActions[i], command );
            }
        }
    }

    void CommandAudioActionsOfType( AudioCommand command, rcAction.AudioType audioType )
    {
        if ( null == currentAudioActions )
        {
            return;
        }

        for (int i = currentAudioActions.Count - 1; i >= 0; --i)
        {
            if ( currentAudioActions[i].currentSrc && currentAudioActions[i].userParams.audioType == audioType )
            {        
                DoAudioCommand( currentAudioActions[i], command );
            }
        }
    }

    #endregion // Start / Stop / Pause / Resume

    // default audiosource setup    
    // NOTE: this has been deprecated in favour of a per rcAction & per rcPlayAudio set of properties.
    // but is still used as a fallback for the PlaybackType
    public void ApplyDefaultAudioSourceSettings(rcAction.PlaybackType type, AudioSource audioSource)
    {
        foreach(DefaultAudioSourceSettings settings in defaultAudioSourceSettings)
        {
            if(settings.type == type)
            {
                audioSource.dopplerLevel = settings.sourceSettings.dopplerLevel;
                audioSource.loop         = settings.sourceSettings.loop;
                audioSource.maxDistance  = settings.sourceSettings.maxDistance;
                audioSource.minDistance  = settings.sourceSettings.minDistance;
                audioSource.panStereo    = settings.sourceSettings.panStereo;
                audioSource.spatialBlend = settings.sourceSettings.spatialBlend;
                audioSource.playOnAwake  = settings.sourceSettings.playOnAwake;      
                audioSource.priority     = settings.sourceSettings.priority;      
                audioSource.rolloffMode  = settings.sourceSettings.rolloffMode;      
                audioSource.spread       = settings.sourceSettings.spread;      
                audioSource.velocityUpdateMode = settings.sourceSettings.velocityUpdateMode;
                return;
            }
        }
    }
}
