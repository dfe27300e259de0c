/// <summary>
/// Base of the game's plain singletons (GlobalData, SaveDataManager, GameSceneData): each overrides Dispose,
/// calls this first and then drops its instance, so that the next Instance starts afresh.
/// </summary>
public abstract class Disposable : System.IDisposable
{
	public virtual void Dispose()
	{
	}
}
