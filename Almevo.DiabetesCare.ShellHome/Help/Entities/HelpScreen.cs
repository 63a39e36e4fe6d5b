/*
 * Describes one step of a help tour: a title, the control or controls to leave uncovered, the tips
 * to draw, offsets for the title block, and optional callbacks. The fluent setters return the same
 * instance, so a definition can chain them after Screen. HelpGenerator reads HighlightControls in
 * preference to HighlightControl and iterates Tips, so Tips must be set before rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Almevo.DiabetesCare.ShellHome.Help.Entities
{
    public class HelpScreen
    {
        /// <summary>
        /// Invoked by the generator before this screen's overlay is built, on first display and
        /// again on every redraw after a window resize.
        /// </summary>
        public Action PreDisplayAction { get; set; }
        /// <summary>
        /// Invoked each time this screen's overlay is removed, whether by advancing, by the cancel
        /// button or by a resize redraw.
        /// </summary>
        public Action PostDisplayAction { get; set; }

        public HelpScreen() {}

        public HelpScreen(String title)
        {
            Title = title;
        }

        public HelpScreen(String highlightControl, String title, params HelpTip[] tips)
        {
            Title = title;
            HighlightControl = highlightControl;
            Tips = tips.ToList();
        }

        public HelpScreen(String highlightControl, String title, int offest, params HelpTip[] tips)
        {
            Title = title;
            HighlightControl = highlightControl;
            Tips = tips.ToList();
            TopOffset = offest;
        }

        public int TopOffset { get; set; }
        public int LeftOffset { get; set; }
        public String Title { get; set; }
        public List<HelpTip> Tips { get; set; }
        public String HighlightControl { get; set; }
        public String[] HighlightControls { get; set; }

        /// <summary>
        /// A single name goes to HighlightControl; zero or several names go to HighlightControls,
        /// which the generator checks first. For example, passing two names frames both controls
        /// with one hole spanning their union. With no names the array is empty and rendering
        /// throws.
        /// </summary>
        public HelpScreen Highlight(params String[] controls)
        {
            if (controls.Length == 1)
                HighlightControl = controls[0];
            else
            {
                HighlightControls = controls;
            }
            return this;
        }

        public HelpScreen OffsetTop(int offset)
        {
            TopOffset = offset;
            return this;
        }

        public HelpScreen OffsetLeft(int offset)
        {
            LeftOffset = offset;
            return this;
        }

        /// <summary>
        /// Appends rather than replaces, creating the list on first use; the title-only constructor
        /// leaves Tips null.
        /// </summary>
        public HelpScreen SetTips(params HelpTip[] tips)
        {
            if (Tips == null)
                Tips = new List<HelpTip>();
            Tips.AddRange(tips);
            return this;
        }

        public HelpScreen PreAction(Action preDisplayAction)
        {
            PreDisplayAction = preDisplayAction;
            return this;
        }

        public HelpScreen PostAction(Action postDisplayAction)
        {
            PostDisplayAction = postDisplayAction;
            return this;
        }


        /// <summary>
        /// Pixels added on every side of the highlighted area's bounding box before the hole is
        /// cut.
        /// </summary>
        public int HighlightPadding { get; set; }

        public HelpScreen SetHighlightPadding(int padding)
        {
            
            HighlightPadding = padding;
            return this;
        }
        
    }
}
