/// <summary>
/// States of the exchange of local records with the online service, as the profile screen shows them.
/// </summary>
public enum SynchronizationState
{
	Waiting,
	Pulling,
	Pushing,
	InProgress,
	Done,
	Error,
	NotPossible
}

/// <summary>
/// Reports whether local records can be exchanged with the online service: only for a player signed
/// in online; then it is waiting, as nothing is being exchanged.
/// </summary>
public static class SynchronizationManager
{
	public static SynchronizationState State
	{
		get
		{
			ApplicationDataManager data = ApplicationDataManager.instance;
			if (!data.isUserLoggedIn || data.isOfflineMode)
			{
				return SynchronizationState.NotPossible;
			}
			return SynchronizationState.Waiting;
		}
	}
}
