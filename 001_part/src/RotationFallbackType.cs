using UnityEngine;

/// <summary>
/// Fallback method for sensor fusion when no gyroscope present.
/// </summary>
public enum RotationFallbackType
{
	/// <summary>
	/// Listed in order; the enum value of each is its position, starting at zero.
	/// </summary>
	RotationQuaternion,
	OrientationAndAcceleration,
	MagneticField,
}
