using UnityEngine;

/*
 * rcIVideoPlayer cross platform video player interface base class
 */
public abstract class rcIVideoPlayer 
{
	/// <summary>
	/// Only subclasses can set this, through the protected setter.
	/// </summary>
	public bool IsVideoReady { get; protected set; }		// Is the video ready for playback yet
	public bool m_PlayAudio;

    protected string m_VideoPath;							// Player Video path
    protected Renderer m_Renderer;							// The renderer it renders the video to!
	
    /// <summary>
    /// Only stores the renderer and path. Nothing is loaded until Load is called.
    /// </summary>
    public rcIVideoPlayer(Renderer zRenderer, string zPath)
    {
        m_Renderer = zRenderer;
        m_VideoPath = zPath;
    }
	
	/* 
	 * Loads a video from  a path and uses the width and height information to create a render texture
	 */
    public abstract void Load(int zWidth, int zHeight);
	
	/*
	 * Start playing the viden back either with or without looping
	 */
    public abstract void Play(bool zLoop);
	
	/* 
	 * Pauses the player
	 */
    public abstract void Pause();
	
	/*
	 * Unpauses the player
	 */
    public abstract void Unpause();
	
	/*
	 * Stops the player and resets the time to 0
	 */
    public abstract void Stop();
	
	/*
	 * Cleans up the player, stops and infact destroys itself. Player cannot be used after this is called.
	 */
    public abstract void Unload();
}
