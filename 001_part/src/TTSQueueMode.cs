/// <summary>
/// This enum parallels Android's queue mode, which is used to determine how multiple calls to speak should be handled. Equivalent to android.speech.tts.TextToSpeech.QUEUE_* ints.
/// </summary>
public enum TTSQueueMode : int
{
	/// <summary>
	/// Values must stay equal to the Android queue mode ints, because they are passed as those
	/// numbers.
	/// </summary>
	Flush = 0,
	Add = 1
}
