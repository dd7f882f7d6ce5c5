/// <summary>
/// Holds the owning CombatRole set by Init; Enter, Execute and Exit are empty hooks that subclasses
/// override.
/// </summary>
public class BaseState
{
	public CombatRole roleOwner;
    public virtual void Init(CombatRole owner)
	{
		roleOwner = owner;
	}
    public virtual void Enter()
    {
    }
    public virtual void Execute()
    {
    }
    public virtual void Exit()
    {
    }
}
