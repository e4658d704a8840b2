// Wave shapes Flicker.Update reads from FlickerSettings.
public enum WaveFunction
{
	SIN,
	TRI,
	SQR,
	SAW,
	INVSAW
}
