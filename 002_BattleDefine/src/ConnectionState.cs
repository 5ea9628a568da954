/// <summary>
/// Connection lifecycle states, numbered from zero in the order declared here.
/// </summary>
public enum ConnectionState
{
	Disconnected,
	Connecting,
	Connected,
	Disconnecting,
	InitializingApplication
}
