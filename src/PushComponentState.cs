/// <summary>
/// Push handshake of a PushComponent: IDLE fades out, PUSHING fades in, ACTIVE is shown and
/// drops to PENDING each Update until push() is called again.
/// </summary>
public enum PushComponentState
{
	IDLE,
	PENDING,
	ACTIVE,
	PUSHING
}

/// <summary>
/// Where a PushComponent is in its fade: OUT (not drawn), ENTER, FULL, LEAVE.
/// </summary>
public enum PushComponentAnimationState
{
	OUT,
	ENTER,
	FULL,
	LEAVE
}
