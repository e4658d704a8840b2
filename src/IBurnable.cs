// Set alight by Flame and FlamingHoop.
public interface IBurnable
{
	void Burn();
}
