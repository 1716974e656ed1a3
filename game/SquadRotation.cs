/*
 * Interpolates between the inner keys q1 and q2 of a four-rotation sequence at a parameter fixed
 * when the struct is built. CheapInterpolate ignores the outer keys and slerps q1 to q2.
 * Interpolate derives a tangent rotation for each inner key from its neighbours with the log and
 * exp helpers, slerps the keys and the tangents separately, and blends the two results with
 * QuatSlerp.
 */
using UnityEngine;

/// <summary>
/// Spherical quadrangle interpolation between rotations.
/// </summary>
public struct SquadRotation {
	private float T;
	/// <summary>
	/// Blend weight 2t(1−t): zero at t = 0 and t = 1, so Interpolate returns exactly the slerp of
	/// q1 and q2 there, and largest (0.5) at t = 0.5.
	/// </summary>
	private float slerpT;

	public SquadRotation( float t ) {
		T = t;
		slerpT = 2f * t * ( 1f - t );
	}

	public Quaternion CheapInterpolate( Quaternion q0, Quaternion q1, Quaternion q2, Quaternion q3 ) {
		return Quaternion.Slerp( q1, q2, T );
	}

	public Quaternion Interpolate( Quaternion q0, Quaternion q1, Quaternion q2, Quaternion q3 ) {
		// Each tangent depends on three consecutive keys, so changing q0 or q3 bends the curve
		// between q1 and q2 without moving its endpoints.
		Quaternion tangent1 = Intermediate( q0, q1, q2 );
		Quaternion tangent2 = Intermediate( q1, q2, q3 );
		Quaternion outer = Quaternion.Slerp( q1, q2, T );
		Quaternion inner = Quaternion.Slerp( tangent1, tangent2, T );
		return QuatSlerp( outer, inner, slerpT );
	}

	private Quaternion Intermediate( Quaternion q0, Quaternion q1, Quaternion q2 ) {
		// Conjugate of q1, which is its inverse only when q1 has unit length.
		Quaternion inverse = new Quaternion( -q1.x, -q1.y, -q1.z, q1.w );
		Quaternion logPrev = QuatLogAlt( inverse * q0 );
		Quaternion logNext = QuatLogAlt( inverse * q2 );
		// Negated average of the two logs: keys rotated −a and +a about one axis from q1 give logs
		// that cancel, so the exponent is zero and the tangent is q1 itself.
		Quaternion exponent = new Quaternion(
			-0.25f * ( logPrev.x + logNext.x ),
			-0.25f * ( logPrev.y + logNext.y ),
			-0.25f * ( logPrev.z + logNext.z ),
			-0.25f * ( logPrev.w + logNext.w ) );
		return q1 * QuatExpAlt( exponent );
	}

	private Quaternion QuatLog( Quaternion q ) {
		Quaternion result = q;
		result.w = 0f;
		if ( Mathf.Abs( q.w ) < 1f ) {
			float angle = Mathf.Acos( q.w );
			float sinAngle = Mathf.Sin( angle );
			if ( Mathf.Abs( sinAngle ) > 0.0001f ) {
				float coeff = angle / sinAngle;
				result.x = q.x * coeff;
				result.y = q.y * coeff;
				result.z = q.z * coeff;
			}
		}
		return result;
	}

	private Quaternion QuatLogAlt( Quaternion q ) {
		// Log of a unit quaternion as a pure vector: for w = cos(0.3) and z = sin(0.3) the result
		// is (0, 0, 0.3, 0).
		float angle = Mathf.Acos( q.w );
		float sinAngle = Mathf.Sin( angle );
		Quaternion result;
		result.w = 0f;
		// A zero sine means w is ±1, and a zero vector part is returned rather than dividing by
		// zero.
		if ( sinAngle > 0f ) {
			float coeff = angle / sinAngle;
			result.x = q.x * coeff;
			result.y = q.y * coeff;
			result.z = q.z * coeff;
		} else {
			result.x = result.y = result.z = 0f;
		}
		return result;
	}

	private Quaternion QuatExp( Quaternion q ) {
		Quaternion result = q;
		float angle = Mathf.Sqrt( q.x * q.x + q.y * q.y + q.z * q.z );
		float sinAngle = Mathf.Sin( angle );
		result.w = Mathf.Cos( angle );
		if ( Mathf.Abs( sinAngle ) > 0.0001f ) {
			float coeff = sinAngle / angle;
			result.x = coeff * q.x;
			result.y = coeff * q.y;
			result.z = coeff * q.z;
		}
		return result;
	}

	private Quaternion QuatExpAlt( Quaternion q ) {
		Quaternion result = q;
		float angle = Mathf.Sqrt( q.x * q.x + q.y * q.y + q.z * q.z );
		float sinAngle = Mathf.Sin( angle );
		result.w = Mathf.Cos( angle );
		// Zero length gives the identity (0, 0, 0, 1), since cos 0 is 1, avoiding 0/0.
		if ( angle > 0f ) {
			float coeff = sinAngle / angle;
			result.x = coeff * q.x;
			result.y = coeff * q.y;
			result.z = coeff * q.z;
		} else {
			result.x = result.y = result.z = 0f;
		}
		return result;
	}

	private Quaternion QuatSlerp( Quaternion p, Quaternion q, float t ) {
		Quaternion result;
		float fromScale, toScale;
		float cosAngle = Quaternion.Dot( p, q );
		if ( 1f + cosAngle > 1e-05f ) {
			if ( 1f - cosAngle > 1e-05f ) {
				float angle = Mathf.Acos( cosAngle );
				float invSin = 1f / Mathf.Sin( angle );
				fromScale = Mathf.Sin( ( 1f - t ) * angle ) * invSin;
				toScale = Mathf.Sin( t * angle ) * invSin;
			} else {
				// Nearly equal inputs use linear weights, which avoids dividing by a sine near
				// zero.
				fromScale = 1f - t;
				toScale = t;
			}
			result.x = fromScale * p.x + toScale * q.x;
			result.y = fromScale * p.y + toScale * q.y;
			result.z = fromScale * p.z + toScale * q.z;
			result.w = fromScale * p.w + toScale * q.w;
		} else {
			// Nearly opposite inputs: q is ignored and p turns toward the perpendicular quaternion
			// (−p.y, p.x, −p.w, p.z); at t = 0.5 both scales are sin(π/4) ≈ 0.707.
			fromScale = Mathf.Sin( ( 1f - t ) * Mathf.PI * 0.5f );
			toScale = Mathf.Sin( t * Mathf.PI * 0.5f );
			result.x = fromScale * p.x - toScale * p.y;
			result.y = fromScale * p.y + toScale * p.x;
			result.z = fromScale * p.z - toScale * p.w;
			result.w = fromScale * p.w + toScale * p.z;
		}
		return result;
	}
}
