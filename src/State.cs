/// <summary>
/// Two life states, Alive and Ghost; StickyGhosts acts only on Alive.
/// </summary>
public enum State {
	Alive = 0,
	Ghost = 1
}
