/*
 * Holds unit-conversion constants and static physics and geometry helpers: a box inertia tensor,
 * point-to-plane projection, a ground-aligned axis matrix, clamping, range wrapping and
 * linearising curve tangents. ComputeGroundAxis uses ProjectPointOnPlane; the other methods stand
 * alone.
 */
using System;
using UnityEngine;

namespace PrivoLor.Phys
{
	public class Math {
		public static float cKPH_to_MPH = 0.62137f;

		/// <summary>
		/// Static initializers run in textual order, so cKPH_to_MPH must stay declared above the
		/// fields that derive from it.
		/// </summary>
		public static float cMPH_to_KPH = 1.0f/ cKPH_to_MPH;

		public static float cMetersPerSec_to_KPH = 3.6f;

		public static float cMetersPerSec_to_MPH = cMetersPerSec_to_KPH * cKPH_to_MPH;

		public static float REAL_APPROX_ZERO = 0.000001f;


		/// <summary>
		/// Returns the diagonal of a solid box's inertia tensor; size (2,2,2) and mass 3 give ratio
		/// 0.25 and 0.25*8 = 2 per axis.
		/// </summary>
		public static Vector3 CalcIneritaTensorOfCube(Vector3 zSize, float zMass)
		{
			// 1/12 = 0.083333336f
			float lRatio = 0.083333336f * zMass;
			float lX = lRatio * (zSize.y * zSize.y + zSize.z * zSize.z);
			float lY = lRatio * (zSize.x * zSize.x + zSize.z * zSize.z);
			float lZ = lRatio * (zSize.x * zSize.x + zSize.y * zSize.y);

			return new Vector3(lX, lY, lZ);
		}

		public static float Sqr(float x)
		{
			return x*x;
		}

		public static Vector3 ProjectPointOnPlane(Vector3 zPoint, Plane zPlane)
		{
			float d = zPlane.GetDistanceToPoint(zPoint);
			Vector3 p = zPoint - d * zPlane.normal;
			return p;
		}

		public static Matrix4x4 ComputeGroundAxis(Vector3 zUp, Transform zTransform)
		{
			Vector3 up = zUp;
			Vector3 normal = up;  // for the plane of the ground
			Vector3 lSideClose = new Vector3();
			// Each case builds a vector whose dot product with up is zero, so the plane below
			// passes through the origin.
			if (up.x == 0)
				lSideClose = new Vector3(0, up.z, -up.y);
			else
				if (up.y == 0)
					lSideClose = new Vector3(up.z, 0, -up.x);
				else
					lSideClose = new Vector3(-up.y, up.x, 0);
			Vector3 lSide = lSideClose.normalized;
			
			Plane plane = new Plane(normal, lSide);

			Vector3 forward = Math.ProjectPointOnPlane(zTransform.forward, plane);
			forward.Normalize();

			Vector3 right = Vector3.Cross(normal, forward).normalized;
			// Columns are right, up as passed, and forward flattened onto the ground.
			Matrix4x4 lAxisMatrix = Matrix4x4.identity;
			lAxisMatrix.SetColumn(0, right);
			lAxisMatrix.SetColumn(1, normal);
			lAxisMatrix.SetColumn(2, forward);

			return lAxisMatrix;
		}


		public static float Limit(float v, float lo, float hi)
		{
			if (v < lo)
				v = lo;
			else if (v > hi)
				v = hi;
			return v;
		}

		/// <summary>
		/// Shifts v by whole spans into range; with lo 0 and hi 360, 370 becomes 10, and v equal to
		/// hi is kept.
		/// </summary>
		public static float Wrap(float v, float lo, float hi)
		{
			float r = hi-lo;
			while(v < lo)
				v += r;
			while (v > hi)
				v -= r;
			return v;
		}

		public static void MakeCurveLinear(AnimationCurve zCurve)
		{
			// Keyframe is a struct read from a copied array, so edits are written back at the end.
			Keyframe[] lKeyframes = zCurve.keys;
			
			for(int i=0; i < lKeyframes.Length; i++)
			{
				float lTangentIn = 0;
				float lTangentOut = 0;
				bool lNoIn = false;
				bool lNoOut = false;
				
				// if first keyframe
				if (i == 0)
				{
					lTangentIn = 0;
					lNoIn = true;
				}
				// if last keyframe
				if (i == lKeyframes.Length-1)
				{
					lTangentOut = 0;
					lNoOut = true;
				}
				
				Vector2 P1,P2,P;

				if (lNoIn == false)
				{
					P1.x = lKeyframes[i-1].time;
					P1.y = lKeyframes[i-1].value;
					P2.x = lKeyframes[i].time;
					P2.y = lKeyframes[i].value;
					P = (P2 - P1);
					// Keys (0,0) and (1,2) give slope 2 for this in tangent and the previous key's
					// out tangent.
					lTangentIn = P.y/P.x; 
				}
				if (lNoOut == false)
				{
					P1.x = lKeyframes[i].time;
					P1.y = lKeyframes[i].value;
					P2.x = lKeyframes[i+1].time;
					P2.y = lKeyframes[i+1].value;
					P = (P2 - P1);
					lTangentOut = P.y/P.x; 
				}

				Keyframe key = lKeyframes[i];

				// correct the slope
				key.inTangent = lTangentIn;
				key.outTangent = lTangentOut;
				key.tangentMode = 1;
				
				lKeyframes[i] = key;
			}
			
			zCurve.keys = lKeyframes;
		}


	}


}
