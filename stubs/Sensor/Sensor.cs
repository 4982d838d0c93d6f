// Stand-in for the sensor fusion plug-in: reports the gyroscope the player sets and the device's
// rotation.
using UnityEngine;

public class Sensor {
	public enum Type {
		ACCELEROMETER, MAGNETIC_FIELD, GYROSCOPE, ROTATION_VECTOR
	}

	public bool available;

	public static Sensor Get (Type type) {
		return new Sensor { available = type != Type.GYROSCOPE || SystemInfo.supportsGyroscope };
	}
}

public static class SensorHelper {
	public static Quaternion deviceRotation = Quaternion.identity;
	private static bool active;

	public static void ActivateRotation () {
		active = true;
	}

	public static Quaternion rotation {
		get { return active ? deviceRotation : Quaternion.identity; }
	}
}
