namespace FilterStudio.Behaviors
{
    /// <summary>
    /// Runs Command when its trigger fires (a drop on the main view, a change of selection).
    /// </summary>
    public class InvokeCommandAction : TriggerActionBase
    {
        protected override void Invoke(object parameter)
        {
            if (Command != null) Command.Execute(parameter);
        }
    }
}
