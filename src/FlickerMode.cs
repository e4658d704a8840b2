// How Pointlight_Dynamic animates its light; saved as an int, so the order is kept.
public enum FlickerMode
{
	NONE,		// steady light
	FLICKER,
	STROBE
}
