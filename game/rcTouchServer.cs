/*
 * Holds up to 11 touches and gyroscope readings behind accessors. It also defines a packed message
 * layout and a helper that copies a byte buffer into such a struct. GetTouch reads through
 * touchIndices, so index i is the i-th entry of that list, not a slot in touches.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class rcTouchServer : MonoBehaviour
{
	private enum EDataType
	{
		DT_TouchBegan,
		DT_TouchMoved,
		DT_TouchEnded,
		DT_Tilt,
		DT_Motion,
		DT_Gyro,
		DT_Ping
	};
	
	private enum EDeviceOrientation
	{
		DO_Unknown,
		DO_Portrait,
		DO_PortraitUpsideDown,
		DO_LandscapeLeft,
		DO_LandscapeRight,
		DO_FaceUp,
		DO_FaceDown
	};
		
	private const int MAX_TOUCHES = 11;

    private const int MESSAGE_MAGIC_ID      = 171;
    private const int CURRENT_MESSAGE_VERSION = 1;
	
	/// <summary>
	/// Pack = 1 removes padding: an 8-byte header of seven fields followed by 12 floats, 56 bytes
	/// in all.
	/// </summary>
	[StructLayout( LayoutKind.Sequential, Pack = 1 )]
	 public struct FMessage
	 {
		 public byte MagicTag;
		 public byte MessageVersion;
		 public ushort MessageID;
		 public byte DataType;
		 public byte Handle;

		 public byte DeviceOrientation;
		 public byte UIOrientation;

		 [MarshalAs( UnmanagedType.ByValArray, SizeConst = 12 )]
		 public float[] Data;
	 }
	
	[StructLayout( LayoutKind.Sequential )]
	public struct Touch
	{
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public int tapCount { get; set; }
		public bool inUse{get; set; }
		public float timeStamp { get; set; }		
	}
	
	public class Gyroscope
	{
		public Gyroscope()
		{
			attitude = new Quaternion();
			gravity = new Vector3();
			rotationRate = new Vector3();
			userAcceleration = new Vector3();
		}
		
		public Quaternion attitude { get; set; }
		public Vector3 attitudeEuler { get; set; }
		public Vector3 gravity { get; set; }
		public Vector3 rotationRate { get; set; }
		public Vector3 userAcceleration { get; set; }
	}
	
	private Touch[] touches = new Touch[ MAX_TOUCHES ];
	private int[] touchIndices = new int[ MAX_TOUCHES ];
	private int numTouches = 0;
	
	public string hostIpAdress;
	private Gyroscope gyro = new Gyroscope();

    private ushort HighestMessageReceived = 0;
	
	void Awake () {
	}
	
	public int touchCount
	{
		get { return numTouches; }
	}
	
	public Touch GetTouch( int index )
	{
		// Valid only for an index below touchCount; the returned struct is a copy.
		return touches[ touchIndices[ index ] ];
	}
	
	public Gyroscope Gyro
	{
		get { return gyro; }
	}
		
	// Update is called once per frame
	void Update () {
	}
		
	public static object ReadStruct( byte[] buffer, System.Type t )
	{
		// Pinning keeps the buffer from moving while PtrToStructure copies from it; the buffer
		// must be at least the struct's size, and the returned object does not reference it.
		GCHandle handle = GCHandle.Alloc( buffer, GCHandleType.Pinned );
		object MessageStruct = Marshal.PtrToStructure( handle.AddrOfPinnedObject(), t );
		handle.Free();

		return MessageStruct;
	}
}
