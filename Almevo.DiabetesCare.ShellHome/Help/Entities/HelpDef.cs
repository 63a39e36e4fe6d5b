/*
 * A subclass builds its tour by calling Screen, which creates a titled screen and appends it to
 * the shared content in call order. Tip only constructs a tip without storing it, so each tip must
 * be attached through a screen's SetTips. ShowHelp hands the accumulated content to a new
 * HelpGenerator and draws it from the first screen. The generic variants have private
 * parameterless constructors, so subclasses must call the constructor taking one or two arguments.
 */
using System;
using Almevo.DiabetesCare.ShellHome.Help;
using Almevo.DiabetesCare.ShellHome.Help.Entities;
using Almevo.DiabetesCare.ShellHome.Help.Enums;

namespace Almevo.DiabetesCare.ShellHome.Help.Entities
{
    public abstract class HelpDef
    {
        private HelpContent _content = new HelpContent();

        protected HelpContent Content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Screen order in the tour is the order of Screen calls, since each call appends.
        /// </summary>
        protected HelpScreen Screen(String title)
        {
            HelpScreen screen = new HelpScreen(title);
            Content.HelpScreens.Add(screen);
            return screen;
        }

        /// <summary>
        /// Returns a detached tip; it is drawn only after it is passed to a screen's SetTips.
        /// </summary>
        protected HelpTip Tip(String message, HelpTipPosition position, String target)
        {
            return new HelpTip(message, position, target);
        }

        protected HelpTip Tip(String message, HelpTipPosition position, String target, int theight)
        {
            return new HelpTip(message, position, target, theight);
        }

        protected HelpTip Tip(String message, HelpTipPosition position, String target, int theight, double tdistance)
        {
            return new HelpTip(message, position, target, theight, tdistance);
        }

        /// <summary>
        /// Each call builds a fresh generator, so repeated calls start over at the first screen.
        /// Content must hold at least one screen, because drawing indexes the screen list at
        /// position zero.
        /// </summary>
        public void ShowHelp()
        {
            HelpGenerator h = new HelpGenerator();
            h.GenerateHelp(_content);
            h.RenderHelp();
        }
    }
    public abstract class HelpDef<T> : HelpDef
    {
        private HelpDef()
        {

        }

        public HelpDef(T obj)
        {

        }
    }

    public abstract class HelpDef<T,K> : HelpDef
    {
        private HelpDef()
        {

        }

        public HelpDef(T arg1, K arg2)
        {

        }
    }
}
