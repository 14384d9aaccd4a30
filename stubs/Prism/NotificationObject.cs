// Stand-in for the Prism 4 view-model namespace, which the code imports but uses nothing from.
namespace Microsoft.Practices.Prism.ViewModel
{
    public abstract class NotificationObject
    {
    }
}
