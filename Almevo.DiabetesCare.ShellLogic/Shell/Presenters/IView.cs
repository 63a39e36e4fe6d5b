using System.Collections.Generic;
using System.Windows.Controls;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// What a presenter shows: its body and the buttons of the toolbar
    /// </summary>
    public interface IView
    {
        Control Body { get; set; }

        IList<Control> ToolbarElements { get; set; }
    }
}
