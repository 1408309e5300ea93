/// <summary>
/// Base class for AI tasks: it stores the controller a task acts for, and subclasses do their work
/// in ProcessTask.
/// </summary>
public abstract class AITask
{
	public AController controller;

	public abstract bool ProcessTask();

	public AITask(AController controller)
	{
		this.controller = controller;
	}
}
