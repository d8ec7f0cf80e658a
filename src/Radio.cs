/*
 * MessageBase marks the radio busy for 3 s. MessageIfFree drops its message while another is still
 * within that time, and Stop clears both so the next message gets through.
 */
using UnityEngine;

//радиосообщения; одно звучит около трех секунд
public static class Radio {
	public static string current = string.Empty;
	static float busyUntil = 0;

	public static void Stop() {
		current = string.Empty;
		busyUntil = 0;
	}

	public static void Message(eRadio message) {
		// The enum name is what becomes the current message text.
		MessageBase(message.ToString());
	}

	public static void MessageBase(string message) {
		current = message;
		busyUntil = Time.time + 3f;
		Debug.Log("Radio: " + message);
	}

	public static void MessageIfFree(eRadio message) {
		if (current.Length > 0 && Time.time < busyUntil) return;
		Message(message);
	}
}
