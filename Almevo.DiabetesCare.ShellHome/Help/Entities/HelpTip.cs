/*
 * Holds the text and placement of one tip: the named target control, optionally searched within a
 * named parent, and the side it is drawn on. It also holds the geometry the generator uses to draw
 * a bracket line beside the target, a connector line leading away from it, and the wrapped
 * message. The defaults are a 20 px gap, a 50 px connector, and a connector placed 20% along the
 * target's edge. Setters return the instance for chaining.
 */
using System;
using Almevo.DiabetesCare.ShellHome.Help.Enums;

namespace Almevo.DiabetesCare.ShellHome.Help.Entities
{
    public class HelpTip
    {
        /// <summary>
        /// Connector length in pixels, which the generator receives as its distance argument.
        /// </summary>
        private int _height = 50;
        /// <summary>
        /// Gap in pixels between the target's edge and the bracket line drawn parallel to it.
        /// </summary>
        private int _space = 20;
        /// <summary>
        /// Fraction of the target's width for top and bottom tips, or of its height for side tips,
        /// at which the connector meets the bracket. For example, 0.2 on a 100 px wide control puts
        /// it 20 px from the left edge.
        /// </summary>
        private double _distance = 0.2;
        /// <summary>
        /// For top and bottom tips, a nonzero value anchors the text at the connector instead of
        /// the bracket start and leaves the text width unset. Top tips are also shifted left by
        /// this fraction of the measured text width.
        /// </summary>
        private double _txtRelativeToTBodyPercDistance = 0;
        public String HeaderLine { get; set; }
        public String Message { get; set; }
        public HelpTipPosition Position { get; set; }
        public String ParentControl { get; set; }
        /// <summary>
        /// Overrides the text width. When it is null, top and bottom tips use the target's width
        /// and side tips use twice the connector length.
        /// </summary>
        public int? TextWidth { get; set; }

        public int TSpace
        {
            get { return _space; }
            set { _space = value; }
        }

        public String TargetControl { get; set; }
        public HelpTip()
        {
        }

        public HelpTip(String message, HelpTipPosition position, String target)
        {
            Message = message;
            Position = position;
            TargetControl = target;
        }

        public HelpTip(String message, HelpTipPosition position, String target, int theight)
        {
            Message = message;
            Position = position;
            TargetControl = target;
            THeight = theight;
        }

        public HelpTip(String message, HelpTipPosition position, String target, int theight, double tdistance)
        {
            Message = message;
            Position = position;
            TargetControl = target;
            TDistance = tdistance;
            THeight = theight;
        }

        public int THeight
        {
            get { return _height; }
            set { _height = value; }
        }
       
        public double TDistance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        public double TxtRelativeToTBodyPercDistance {
            get { return _txtRelativeToTBodyPercDistance; }
            set { _txtRelativeToTBodyPercDistance = value; }
        }

        public HelpTip SetTSpace(int space)
        {
            TSpace = space;
            return this;
        }

        public HelpTip SetTHeight(int height)
        {
            THeight = height;
            return this;
        }

        public HelpTip SetTDistance(double distance)
        {
            TDistance = distance;
            return this;
        }

        public HelpTip SetTxtRelativeToTBodyLine(double percentageDistance)
        {
            TxtRelativeToTBodyPercDistance = percentageDistance;
            return this;
        }

        public HelpTip SetTextWidth(int width)
        {
            TextWidth = width;
            return this;
        }

        public HelpTip SetParent(String parentControl)
        {
            ParentControl = parentControl;
            return this;
        }

        public HelpTip SetHeaderLine(String header)
        {
            HeaderLine = header;
            return this;
        }
    }
}
