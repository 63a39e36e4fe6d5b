/*
 * A concrete, non-generic Collection of VisualStateGroup that adds no members.
 */
namespace Almevo.DiabetesCare.ShellLogic.Views.Controls.Infrastructure
{
    using System.Collections.ObjectModel;
    using System.Windows;

    public class StateGroupsCollection : Collection<VisualStateGroup>
    {
    }
}
