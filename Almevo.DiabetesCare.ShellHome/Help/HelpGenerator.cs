/*
 * Draws a help tour as an overlay on the application's main window. GenerateHelp must run first to
 * capture the window, the content and the localized end text; RenderHelp then draws screen zero.
 * Each screen is a new Grid added to the window's root Grid, holding a dark translucent rectangle
 * clipped to leave a rounded hole over the highlighted controls, the title with its buttons, and
 * the tip lines and texts. The next button removes the current grid and draws the following
 * screen, while on the last screen it only removes. A window resize removes and redraws the
 * current screen, rerunning its actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Almevo.DiabetesCare.ShellHome.Help.Entities;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Almevo.DiabetesCare.ShellHome.Help.Enums;
using Almevo.DiabetesCare.Globalization;

namespace Almevo.DiabetesCare.ShellHome.Help
{
    public class HelpGenerator : ILocTechRes
    {

        /// <summary>
        /// The darkened layer. HighlightControl reads its size and sets its clip, so it must be
        /// created before highlighting.
        /// </summary>
        private Rectangle grayout;
        private Window _baseControl;
        /// <summary>
        /// Overlay grid for the screen now shown; RemoveContent detaches it from _baseTarget.
        /// </summary>
        private Grid _target;
        private HelpContent _helpContent;
        /// <summary>
        /// Index into the content's screens. It stays at the last index after the end button, since
        /// NextScreen only advances when another screen exists.
        /// </summary>
        private int currentScreen = 0;
        private Grid _baseTarget;
        private String _endButtonText;
        /// <summary>
        /// Opacity fraction of the overlay: 255 * 0.90 = 229.5, which the byte cast truncates to an
        /// alpha of 229.
        /// </summary>
        private decimal _backgroundDarkness = 0.90M;

        public void GenerateHelp(HelpContent content)
        {
            // Kept so ShowTitle can recognise the last screen by comparing the main button's text
            // against it.
            _endButtonText = LocalizedTechnicalTextsService.Loc("txtHelpEnd");
            _baseControl = System.Windows.Application.Current.MainWindow;
            _helpContent = content;
        }

        /// <summary>
        /// Redraws at the new window size, because every rectangle and line is positioned in
        /// absolute pixels read at draw time.
        /// </summary>
        public void HandleResize(Object sender, SizeChangedEventArgs a)
        {
            RemoveContent();
            DrawCurrentScreen();
        }

        public void RenderHelp()
        {
            currentScreen = 0;
            DrawCurrentScreen();
        }

        /// <summary>
        /// Removal happens first, so on the last screen the overlay simply disappears and the index
        /// stays put.
        /// </summary>
        public void NextScreen()
        {
            RemoveContent();
            if (currentScreen < _helpContent.HelpScreens.Count - 1)
            {
                currentScreen++;
                DrawCurrentScreen();
            }
        }

        /// <summary>
        /// Requires that GenerateHelp has run and that the main window's Content is a Grid;
        /// otherwise the cast throws.
        /// </summary>
        private void DrawCurrentScreen()
        {
            // Runs before anything is drawn for the screen.
            if (_helpContent.HelpScreens[currentScreen].PreDisplayAction != null)
                _helpContent.HelpScreens[currentScreen].PreDisplayAction();
            _target = new Grid();
            _baseTarget = (Grid)_baseControl.Content;
            _baseTarget.Children.Add(_target);
            RenderScreenContent(_helpContent.HelpScreens[currentScreen]);
            // Paired with the unsubscribe in RemoveContent, so handlers do not pile up across
            // screens.
            _baseControl.SizeChanged += HandleResize;
        }

        public void RenderScreenContent(HelpScreen screen)
        {
            // Sized to the window's actual size at draw time, hence the redraw on resize.
            grayout = new Rectangle();
            grayout.Width = _baseControl.ActualWidth;
            grayout.Height = _baseControl.ActualHeight;

            grayout.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte) (255*_backgroundDarkness), 34, 34, 34));

            // A fully transparent layer under the gray one. A transparent brush is still
            // hit-testable in WPF, so it catches mouse input across the window, including inside
            // the highlight hole.
            Rectangle background = new Rectangle();
            background.Width = _baseControl.ActualWidth;
            background.Height = _baseControl.ActualHeight;
            background.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));
            _target.Children.Add(background);
            _target.Children.Add(grayout);

            // The main button gets the localized next text on every screen but the last, where it
            // shows the end text. ShowTitle relies on that equality to style the button and to
            // hide the cancel button.
            ShowTitle(screen.Title, screen.TopOffset, screen.LeftOffset,
                (currentScreen < _helpContent.HelpScreens.Count - 1) ? LocalizedTechnicalTextsService.Loc(this, "txtNextTip") : _endButtonText);

            // A name with no match yields null, which fails when its position is read.
            if (screen.HighlightControls != null)
                HighlightControl(screen.HighlightPadding, screen.HighlightControls.Select(hc => FindChild<FrameworkElement>(_baseControl, hc)).ToArray());
            else
                HighlightControl(screen.HighlightPadding, FindChild<FrameworkElement>(_baseControl, screen.HighlightControl));
            // Tips must be non-null here, but a screen built only with Screen(title) and no
            // SetTips call has null Tips.
            foreach (HelpTip tip in screen.Tips)
            {
                DisplayTip(tip);
            }
        }

        /// <summary>
        /// Acts on whichever screen currentScreen points at, so NextScreen must call it before
        /// incrementing.
        /// </summary>
        public void RemoveContent()
        {
            if (_helpContent.HelpScreens[currentScreen].PostDisplayAction != null)
                _helpContent.HelpScreens[currentScreen].PostDisplayAction();
            _baseControl.SizeChanged -= HandleResize;
            _baseTarget.Children.Remove(_target);
        }

        /// <summary>
        /// With offsets (0,0), the title sits at (50,50), the main button at (50,100) and the
        /// cancel button at (220,100), which is 20 px right of the 150 px wide main button.
        /// </summary>
        public void ShowTitle(String title, int offY, int offX, String buttonText)
        {
            TextBlock header = new TextBlock();
            header.Text = title;
            header.FontSize = 26;
            header.FontWeight = FontWeights.Bold;
            header.Foreground = new SolidColorBrush(Colors.White);
            header.Margin = new Thickness(offX + 50, offY + 50, 0, 0);

            Button nextButton = new Button();
            nextButton.Content = buttonText;
            nextButton.Width = 150;
            nextButton.Height = 40;
            nextButton.HorizontalAlignment = HorizontalAlignment.Left;
            nextButton.VerticalAlignment = VerticalAlignment.Top;
            // The styles must be resources reachable from the main window, since FindResource
            // throws when a key is not found.
            if (buttonText.Equals(_endButtonText))
                nextButton.Style = (Style)_baseControl.FindResource("GreenButton");
            else
                nextButton.Style = (Style)_baseControl.FindResource("BlueButton");
            // Locally set brushes, weight and border take precedence over the style's setters.
            nextButton.Foreground = new SolidColorBrush(Colors.White);
            nextButton.FontWeight = FontWeights.Bold;
            nextButton.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 75, 141, 248));
            nextButton.BorderBrush = new SolidColorBrush(Colors.White);
            nextButton.BorderThickness = new Thickness(1);
            nextButton.Padding = new Thickness(10, 5, 10, 5);
            nextButton.Margin = new Thickness(offX + 50, offY + 100, 0, 0);
            nextButton.Click += (object s, RoutedEventArgs a) => { NextScreen(); };


            Button cancelButton = new Button();
            cancelButton.Content = _endButtonText;
            cancelButton.Width = 20;
            cancelButton.Height = 40;
            cancelButton.HorizontalAlignment = HorizontalAlignment.Left;
            cancelButton.VerticalAlignment = VerticalAlignment.Top;
            cancelButton.Style = (Style)_baseControl.FindResource("GreenButton");
            cancelButton.Foreground = new SolidColorBrush(Colors.White);
            cancelButton.FontWeight = FontWeights.Bold;
            cancelButton.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 75, 141, 248));
            cancelButton.BorderBrush = new SolidColorBrush(Colors.White);
            cancelButton.BorderThickness = new Thickness(1);
            cancelButton.Padding = new Thickness(0, 0, 0, 0);
            cancelButton.Margin = new Thickness(offX + 220, offY + 100, 0, 0);
            // Closes the tour from any screen without advancing, leaving currentScreen unchanged.
            cancelButton.Click += (object s, RoutedEventArgs a) => { RemoveContent(); };

            _target.Children.Add(header);
            _target.Children.Add(nextButton);
            // Omitted on the last screen, where the main button already ends the tour.
            if (!buttonText.Equals(_endButtonText))
                _target.Children.Add(cancelButton);
        }

        /// <summary>
        /// Computes the union bounding box of all controls in window coordinates, grows it by
        /// padding on each side, and cuts that box out of the gray layer with rounded corners.
        /// Example: controls at (10,10) sized 30x20 and at (50,5) sized 10x10 give x=10, y=5,
        /// x2=60, y2=30. Padding 4 then yields a hole at (6,1) sized 58x33.
        /// </summary>
        public void HighlightControl(int padding, params FrameworkElement[] control)
        {
            if (control == null || control.Length == 0)
                throw new Exception("Highlight control is not set");


            double x = Double.MaxValue;
            double y = Double.MaxValue;
            double x2 = 0;
            double y2 = 0;

            foreach (FrameworkElement fe in control)
            {
                Point tran = fe.TranslatePoint(new Point(0, 0), _baseControl);
                if (tran.X < x) x = tran.X;
                if (tran.Y < y) y = tran.Y;
                if (tran.X + fe.ActualWidth > x2) x2 = tran.X + fe.ActualWidth;
                if (tran.Y + fe.ActualHeight > y2) y2 = tran.Y + fe.ActualHeight;
            }

            x -= padding;
            y -= padding;
            x2 += padding;
            y2 += padding;

            System.Windows.Media.RectangleGeometry hg = new System.Windows.Media.RectangleGeometry(new Rect(0, 0, grayout.Width, grayout.Height));
            System.Windows.Media.RectangleGeometry hg2 = new System.Windows.Media.RectangleGeometry(new Rect(x, y, x2-x, y2-y));
            hg2.RadiusX = 5;
            hg2.RadiusY = 5;
            // Exclude keeps the full-window rectangle minus the hole, so the gray layer is
            // see-through only there.
            System.Windows.Media.CombinedGeometry cg = new System.Windows.Media.CombinedGeometry(System.Windows.Media.GeometryCombineMode.Exclude, hg, hg2);

            grayout.Clip = cg;
        }

        /// <summary>
        /// When ParentControl is set, the target is searched only under the first element with that
        /// name, so one name can be told apart between areas.
        /// </summary>
        public void DisplayTip(HelpTip tip)
        {
            FrameworkElement fe;
            if (!String.IsNullOrEmpty(tip.ParentControl))
            {
                FrameworkElement parent = FindChild<FrameworkElement>(_baseControl, tip.ParentControl);
                fe = FindChild<FrameworkElement>(parent, tip.TargetControl);
            }
            else
            {
                fe = FindChild<FrameworkElement>(_baseControl, tip.TargetControl);
            }
            DisplayTip(fe, tip, tip.Position, tip.HeaderLine, tip.Message, tip.THeight, tip.TDistance, tip.TxtRelativeToTBodyPercDistance);
        }

        /// <summary>
        /// Draws a bracket line l parallel to the chosen side, TSpace px away; a connector l2 of
        /// length distance (the tip's THeight) leaving l at tdistance along it; and the text at the
        /// connector's far end. Example for Top: a target at (100,200), 80 wide, with TSpace 20,
        /// distance 50 and tdistance 0.2 gives l from (100,180) to (180,180) and l2 from (116,130)
        /// to (116,180).
        /// </summary>
        public void DisplayTip(FrameworkElement control, HelpTip tip, HelpTipPosition position, String header, String message, int distance, double tdistance, double txtdistance)
        {
            Point tran = control.TranslatePoint(new Point(0, 0), _baseControl);

            if (position == HelpTipPosition.Top)
            {
                Line l = CreateTipLine(tran.X, tran.X + control.ActualWidth, tran.Y - tip.TSpace, tran.Y - tip.TSpace);
                Line l2 = CreateTipLine(tran.X + (tdistance * control.ActualWidth), tran.X + (tdistance * control.ActualWidth), l.Y1 - distance, l.Y2);
                // Modifier 1 places the text above the connector's top end. Its left edge is the
                // bracket start, or the connector when TxtRelativeToTBodyPercDistance is nonzero.
                TextBlock tb = tip.TxtRelativeToTBodyPercDistance == 0 ? CreateTipMessage(header, message, tip.TextWidth ?? control.ActualWidth, l.X1, l2.Y1, 1, 0, 0.0, 0, txtdistance) : 
                    CreateTipMessage(header, message, tip.TextWidth ?? control.ActualWidth, l2.X1, l2.Y1, 1, 0, 0.0, 0, txtdistance);
                _target.Children.Add(l);
                _target.Children.Add(l2);
                _target.Children.Add(tb);
            }

            else if (position == HelpTipPosition.Bottom)
            {
                Line l = CreateTipLine(tran.X, tran.X + control.ActualWidth,  tran.Y + control.ActualHeight + tip.TSpace,  tran.Y + control.ActualHeight + tip.TSpace);
                Line l2 = CreateTipLine(tran.X + (tdistance * control.ActualWidth), tran.X + (tdistance * control.ActualWidth), l.Y1 + distance, l.Y2);
                // Modifier -1 with topModifier 0 puts the text's top 10 px below the connector's
                // lower end.
                TextBlock tb = tip.TxtRelativeToTBodyPercDistance == 0 ? CreateTipMessage(header, message, tip.TextWidth ?? control.ActualWidth, l.X1, l2.Y1, -1, 0, 0.0, 0, txtdistance) : 
                    CreateTipMessage(header, message, tip.TextWidth ?? control.ActualWidth, l2.X1, l2.Y1, -1, 0, 0.0, 0, txtdistance);
                _target.Children.Add(l);
                _target.Children.Add(l2);
                _target.Children.Add(tb);
            }

            else if (position == HelpTipPosition.Left)
            {
                Line l = CreateTipLine(tran.X - tip.TSpace, tran.X - tip.TSpace, tran.Y, tran.Y + control.ActualHeight);
                Line l2 = CreateTipLine(tran.X - distance - tip.TSpace, tran.X - tip.TSpace, l.Y1 + (tdistance * control.ActualHeight), l.Y1 + (tdistance * control.ActualHeight));
                // The text's right edge sits 10 px left of the connector's outer end. Its top is
                // the connector's y minus half the text height plus 10.
                TextBlock tb = CreateTipMessage(header, message, tip.TextWidth ?? 2 * distance, l2.X1, l2.Y1, -1, -1, -0.5, 0, 0);
                _target.Children.Add(l);
                _target.Children.Add(l2);
                _target.Children.Add(tb);
            }

            else if (position == HelpTipPosition.Right)
            {
                Line l = CreateTipLine(tran.X + tip.TSpace + control.ActualWidth, tran.X + tip.TSpace + control.ActualWidth, tran.Y, tran.Y + control.ActualHeight);
                Line l2 = CreateTipLine(tran.X + distance + tip.TSpace + control.ActualWidth, tran.X + tip.TSpace + control.ActualWidth, l.Y1 + (tdistance * control.ActualHeight), l.Y1 + (tdistance * control.ActualHeight));
                // The text starts 10 px right of the connector's outer end, with the same vertical
                // placement as left tips.
                TextBlock tb = CreateTipMessage(header, message, tip.TextWidth ?? 2 * distance, l2.X1, l2.Y1, -1, 0, (-0.5), 10, 0);
                _target.Children.Add(l);
                _target.Children.Add(l2);
                _target.Children.Add(tb);
            }
        }

        /// <summary>
        /// Modifier 1 puts the text's bottom 10 px above top. Any other modifier places its top at
        /// top + height * topModifier + 10. A leftModifier of -1 moves the text left by its width
        /// plus 10, and leftOffset adds a fixed shift.
        /// </summary>
        private TextBlock CreateTipMessage(String header, String message, double width, double left, double top, int modifier, int leftModifier, double topModifier, int leftOffset, double txtdistance)
        {
            TextBlock tb = new TextBlock();
	 	
            if(!String.IsNullOrEmpty(header))
            {
                tb.Inlines.Add(new Bold(new Run(header)));
                tb.Inlines.Add(new LineBreak());
                tb.Inlines.Add(message);
            }
            else tb.Text = message;
            tb.TextWrapping = TextWrapping.Wrap;
            tb.FontSize = 15;
            tb.FontFamily = new System.Windows.Media.FontFamily("Comic Sans MS");
            tb.FontWeight = FontWeights.Normal;
            tb.Foreground = new SolidColorBrush(Colors.White);
            if (txtdistance == 0) tb.Width = width;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Top;
            // Measuring with unbounded space gives DesiredSize before layout. When Width is set,
            // this also fixes the wrapped height used for placement.
            tb.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            if (modifier == 1)
                tb.Margin = new Thickness(left + (tb.DesiredSize.Width + 10) * leftModifier + leftOffset - tb.DesiredSize.Width*txtdistance,
                top - (tb.DesiredSize.Height + 10) * modifier, 0, 0);
            else
            {
                tb.Margin = new Thickness(left + (tb.DesiredSize.Width + 10) * leftModifier + leftOffset,
                top + (tb.DesiredSize.Height * topModifier) + 10, 0, 0);
            }
            return tb;
        }

        private Line CreateTipLine(double x1, double x2, double y1, double y2)
        {
            Line line = new Line();
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;
            line.StrokeThickness = 2;
            line.HorizontalAlignment = HorizontalAlignment.Left;
            line.VerticalAlignment = VerticalAlignment.Top;

            line.Stroke = new SolidColorBrush(Colors.White);
            return line;
        }


        // Finds a Child of a given item in the visual tree. 
        public static T FindChild<T>(DependencyObject parent, String childName)
           where T : DependencyObject
        {
            // The search is depth-first: each child's subtree is searched before the child itself
            // is compared, so a match nested inside an earlier sibling wins. A null or empty name
            // returns the first leaf reached. A match of another type makes the cast throw.
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                foundChild = FindChild<T>(child, childName);
                if (foundChild != null) break;
                else if (!String.IsNullOrEmpty(childName))
                {
                    if ((child as FrameworkElement) != null)
                    if ((child as FrameworkElement).Name == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
