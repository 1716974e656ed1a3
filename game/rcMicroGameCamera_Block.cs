/*
 * An empty subclass of rcMicroGameCameraBase that adds no members of its own.
 */
using UnityEngine;

public class rcMicroGameCamera_Block : rcMicroGameCameraBase
{ 
}
