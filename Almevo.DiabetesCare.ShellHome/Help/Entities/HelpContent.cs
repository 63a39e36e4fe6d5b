/*
 * Holds the ordered list of help screens that a help tour steps through, starting empty.
 */
using System.Collections.Generic;

namespace Almevo.DiabetesCare.ShellHome.Help.Entities
{
    public class HelpContent
    {
        public HelpContent()
        {
            HelpScreens = new List<HelpScreen>();
        }
        public List<HelpScreen> HelpScreens { get; set; }
    }
}
