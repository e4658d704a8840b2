// Side IK3Point bends the elbow to. PlayerArms sets POSITIVE facing right and NEGATIVE facing left;
// IK3Point mirrors the bend for Back, so Back is the left-facing bend.
public enum BendMode
{
	POSITIVE,
	NEGATIVE,
	Back = NEGATIVE
}
