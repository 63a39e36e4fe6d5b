/*
 * Base for WPF presenters: binds a view's body and toolbar controls to the presenter as
 * DataContext and builds toolbar buttons made of an icon and a caption label inside a Grid.
 * Buttons are stored in a caption-keyed dictionary and merged into View.ToolbarElements; AddButton
 * applies the merged list to the view, while AddButtonVirtual only returns it. Enable, disable and
 * rename find a button by scanning the toolbar for a label with the caption, on the UI dispatcher.
 * Status messages go through the application context, and System.Timers timers undo timed changes
 * later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Timers;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Shell.Views;
using log4net;

namespace Almevo.DiabetesCare.Shell.Presenters.Infrastructure
{
    /// <summary>
    /// The only constructor is protected, so only subclasses create instances.
    /// </summary>
    public class AbstractPresenter : PropertyNotifierBase, IPresenter, IDisposable, ILocTechRes
    {
        protected IApplicationContext ApplicationContext { get; private set; }
        public IView View { get; private set; }

        /// <summary>
        /// Raises a property-changed notice for View so bindings re-read it; subclasses may
        /// override and add their own work.
        /// </summary>
        public virtual void Refresh()
        {
            this.OnPropertyChanged(p => p.View);
        }

        /// <summary>
        /// Plain IView holder, created lazily when a presenter has no view object yet.
        /// </summary>
        private class DefaultViewImpl : IView
        {
            public Control Body { get; set; }
            public IList<Control> ToolbarElements { get; set; }
        }

        /// <summary>
        /// _collectionsSync guards _toolbarButtons; _viewSync guards the DataContext assignments
        /// and the View swap.
        /// </summary>
        private readonly object _collectionsSync = new object();
        private readonly object _viewSync = new object();
        /// <summary>
        /// Buttons keyed by caption with the default case-sensitive comparer; adding a caption
        /// again replaces the stored button, so each caption maps to one button.
        /// </summary>
        private readonly Dictionary<string, Control> _toolbarButtons = new Dictionary<string, Control>();

        protected AbstractPresenter(IApplicationContext applicationContext)
        {
            if (applicationContext == null) throw new ArgumentNullException("applicationContext");
            ApplicationContext = applicationContext;

            // Refresh is virtual, so a subclass override runs here, before the subclass
            // constructor body and while View is still null.
            Refresh();
        }

        protected void SetView(IView view)
        {
            if (view == null) throw new ArgumentNullException("view");

            lock (_viewSync)
            {
                // Body and the toolbar list may each be null; every element that is set gets this
                // presenter as its DataContext before View is published.
                if (view.Body != null) view.Body.DataContext = this;
                if (view.ToolbarElements != null)
                {
                    foreach (FrameworkElement toolbarElement in view.ToolbarElements)
                    {
                        toolbarElement.DataContext = this;
                    }
                }

                View = view;
            }
        }

        /// <summary>
        /// Reuses the current View object when there is one, overwriting its Body and
        /// ToolbarElements in place; otherwise it wraps them in a new DefaultViewImpl. It then
        /// rebinds through SetView(IView).
        /// </summary>
        protected void SetView(Control body, IList<Control> toolbarElements)
        {
            var view = View ?? new DefaultViewImpl();
            view.Body = body;
            view.ToolbarElements = toolbarElements;
            SetView(view);
        }

        /// <summary>
        /// Measures the text in the label's font, with Arial as the fallback family, rounds it to
        /// an integer and raises odd widths to the next even number. Example: 47.4 rounds to 47 and
        /// is returned as 48; 46.4 gives 46.
        /// </summary>
        public static double MeasureDisplayStringWidth(Label label, string text)
        {
            var typeface = new Typeface(
                label.FontFamily,
                label.FontStyle,
                label.FontWeight,
                label.FontStretch,
                new FontFamily("Arial"));

            var formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                typeface,
                label.FontSize,
                Brushes.Black);

            var width = (int)Math.Round(formattedText.Width);
            return width % 2 == 0 ? width : width + 1;
        }

        protected void AddButton(string caption, string iconUri, ICommand command, HorizontalAlignment horizontalAlignment, bool isDefault)
        {
            AddButton(caption, iconUri, command, horizontalAlignment, isDefault, null);
        }

        protected void AddButton(string caption, string iconUri, ICommand command, HorizontalAlignment horizontalAlignment, bool isDefault, bool isDisabled)
        {
            AddButton(caption, iconUri, command, horizontalAlignment, isDefault, null, isDisabled);
        }

        /// <summary>
        /// GetButton already records the button, and the lock records it again. The toolbar is then
        /// rebuilt: existing elements keep their positions, and stored buttons not yet in the list
        /// follow. Reapplying the view rebinds every element to this presenter.
        /// </summary>
        protected void AddButton(string caption, string iconUri, ICommand command, HorizontalAlignment horizontalAlignment, bool isDefault, string name, bool isDisabled=false)
        {
            var button = GetButton(caption, iconUri, command, horizontalAlignment, isDefault, name);
            if (isDisabled) button.IsEnabled = false;
            lock (_collectionsSync)
            {
                if (_toolbarButtons.ContainsKey(caption)) _toolbarButtons[caption] = button;
                else _toolbarButtons.Add(caption, button);

                // Lets a button be added before any SetView call.
                if (View == null) View = new DefaultViewImpl();

                var elements = new List<Control>();

                if (View.ToolbarElements != null) elements.AddRange(View.ToolbarElements);
                // Contains compares controls by reference, so a button already on the toolbar is
                // not added twice.
                elements.AddRange(_toolbarButtons.Values.Where(added => !elements.Contains(added)));

                SetView(View.Body, elements);
            }
        }

        /// <summary>
        /// Does the same bookkeeping as AddButton, including creating a bare View, but returns the
        /// merged list without applying it. View.ToolbarElements stays unchanged until the caller
        /// applies the list, for example through SetView.
        /// </summary>
        protected List<Control> AddButtonVirtual(string caption, string iconUri, ICommand command, HorizontalAlignment horizontalAlignment, bool isDefault, bool isDisabled=false)
        {
            var button = GetButton(caption, iconUri, command, horizontalAlignment, isDefault, null);
            if (isDisabled) button.IsEnabled = false;
            lock (_collectionsSync)
            {
                if (_toolbarButtons.ContainsKey(caption)) _toolbarButtons[caption] = button;
                else _toolbarButtons.Add(caption, button);

                if (View == null) View = new DefaultViewImpl();

                var elements = new List<Control>();

                if (View.ToolbarElements != null) elements.AddRange(View.ToolbarElements);
                elements.AddRange(_toolbarButtons.Values.Where(added => !elements.Contains(added)));

                return elements;
            }
        }

        /// <summary>
        /// Builds a button whose Grid holds a 24-px-wide icon at the left and the caption label
        /// offset by 28 px. Grid width is 28 plus the measured caption width, and the button adds
        /// 20: a caption 60 px wide gives a grid of 88 and a button of 108. It reads
        /// Application.Current.MainWindow, so a main window must exist. The icon URI is relative to
        /// the ShellLogic assembly.
        /// </summary>
        protected Control GetButton(string caption, string iconUri, ICommand command, HorizontalAlignment horizontalAlignment, bool isDefault, string name)
        {
            var label = new Label()
                            {
                                Margin = new Thickness(28, 0, 0, 0),
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Center,
                                Content = caption,
                                FontFamily = Application.Current.MainWindow.FontFamily
                            };

            var labelWidth = MeasureDisplayStringWidth(label, caption);
            var grid = new Grid() { Width = 28 + labelWidth };

            var button = new Button()
                {
                    Margin = new Thickness(8, 5, 8, 8),
                    HorizontalAlignment = horizontalAlignment,
                    Width = grid.Width + 20,
                    Height = 34
                };

            if (!string.IsNullOrEmpty(name)) button.Name = name;
            
            var image = new Image
                            {
                                Width = 24,
                                Height = 26,
                                Stretch = Stretch.None,
                                SnapsToDevicePixels = true,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Source = new BitmapImage(new Uri(@"/Almevo.DiabetesCare.ShellLogic;Component/" + iconUri, UriKind.Relative))
                            };

            grid.Children.Add(image);
            grid.Children.Add(label);

            button.IsDefault = isDefault;
            button.Content = grid;
            button.Command = command;

            // Dock follows the alignment for DockPanel hosts; Center or Stretch leaves Dock unset.
            if (horizontalAlignment == HorizontalAlignment.Left) DockPanel.SetDock(button, Dock.Left);
            if (horizontalAlignment == HorizontalAlignment.Right) DockPanel.SetDock(button, Dock.Right);

            lock (_collectionsSync)
            {
                if (_toolbarButtons.ContainsKey(caption)) _toolbarButtons[caption] = button;
                else _toolbarButtons.Add(caption, button);
            }
            return button;
        }

        /// <summary>
        /// Left-aligned, not default, enabled, unnamed.
        /// </summary>
        protected void AddButton(string caption, string iconUri, ICommand command)
        {
            AddButton(caption, iconUri, command, HorizontalAlignment.Left, false);
        }

        protected void AddButton(string caption, string iconUri, ICommand command, bool isDisabled)
        {
            AddButton(caption, iconUri, command, HorizontalAlignment.Left, false, isDisabled);
        }

        /// <summary>
        /// Left-aligned, not default, enabled; returns the list without applying it.
        /// </summary>
        protected List<Control> AddButtonVirtual(string caption, string iconUri, ICommand command)
        {
            return AddButtonVirtual(caption, iconUri, command, HorizontalAlignment.Left, false, false);
        }

        /// <summary>
        /// Removes the button found by label text from the toolbar, then removes the dictionary
        /// entry with the same caption. View and its ToolbarElements must already be set.
        /// </summary>
        protected void RemoveButton(string caption)
        {
            View.ToolbarElements.Remove(FindButtonByCaption(caption));
            lock (_collectionsSync) _toolbarButtons.Remove(caption);
        }

        /// <summary>
        /// Clears the toolbar list completely, including elements that were set through SetView
        /// rather than AddButton.
        /// </summary>
        protected void RemoveButtonAll()
        {
            _toolbarButtons.Clear();
            View.ToolbarElements.Clear();
        }

        /// <summary>
        /// Runs synchronously on the UI dispatcher because it reads WPF controls. It returns the
        /// first toolbar Button whose Grid content holds a Label whose text equals the caption, or
        /// null. The foreach casts every element to Button, so the toolbar must contain only
        /// Buttons.
        /// </summary>
        private Button FindButtonByCaption(string caption)
        {
            Button foundButton = null;

            ApplicationContext.UIDispatcher.Invoke(new Action(
                () =>
                {
                    foreach (Button btn in View.ToolbarElements)
                    {
                        var panel = btn.Content as Grid;
                        if (panel == null) continue;

                        if (panel.Children.Cast<UIElement>().Any(ctrl => (ctrl is Label) && (string)((Label)ctrl).Content == caption))
                        {
                            foundButton = btn;
                            break;
                        }
                    }
                }));

            return foundButton;
        }

        /// <summary>
        /// Shows the value at once. With a nonzero duration, a timer on a thread-pool thread clears
        /// the category after that many milliseconds, but only if the category still holds this
        /// value or is empty, so a newer status set in the meantime survives. A negative duration
        /// makes the Timer constructor throw.
        /// </summary>
        protected void SetStatus(string category, object value, double duration)
        {
            ApplicationContext.SetStatus(category, value);

            if (duration == 0) return;

            var timer = new Timer(duration);
            timer.Elapsed += (sender, e) =>
            {
                timer.Stop();
                var statusValue = ApplicationContext.GetStatus(category);
                if ((statusValue == null) || (statusValue.Equals(value))) ApplicationContext.ClearStatus(category);
            };
            timer.Start();
        }

        protected void SetStatus(string category, object value)
        {
            SetStatus(category, value, 0);
        }

        /// <summary>
        /// Wraps the text beside a 16-px icon. Information, Warning and Error each get their own
        /// image; any other value, such as None or Question, gets the ok icon.
        /// </summary>
        protected void SetStatus(string category, string value, double duration, MessageBoxImage icon)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            string imageName="Media/icon_info.png";
            switch(icon)
            {
                case MessageBoxImage.Information:
                    imageName="Media/icon_info.png";
                    break;
                case MessageBoxImage.Warning:
                    imageName="Media/icon_warn.png";
                    break;
                case MessageBoxImage.Error:
                    imageName="Media/icon_error.png";
                    break;
                default:
                    imageName="Media/icon_ok.png";
                    break;

            }
            panel.Children.Add(new Image { Source = new BitmapImage(new Uri("pack://application:,,,/GlucoContro;component/" + imageName)), Width = 16, Height = 16, Margin = new Thickness(2, 0, 2, 0) });
            panel.Children.Add(new Label { Content = value, VerticalContentAlignment = VerticalAlignment.Center, VerticalAlignment = VerticalAlignment.Center });

            SetStatus(category, panel, duration);
        }

        /// <summary>
        /// Status with an icon that is never cleared automatically.
        /// </summary>
        protected void SetStatus(string category, string value, MessageBoxImage icon)
        {
            SetStatus(category, value, 0,icon);
        }

        #region Service Handlers

        /// <summary>
        /// Empty hook for subclasses; nothing in this class calls it.
        /// </summary>
        protected virtual void RegisterServiceHandlers()
        {}
        #endregion

        protected void DisableButton(string caption)
        {
            DisableButton(caption, 0);
        }

        /// <summary>
        /// Looks the button up once and disables it on the UI thread. With a positive duration,
        /// that same button instance is re-enabled after duration milliseconds through the
        /// dispatcher. With a duration of 0 or less it stays disabled.
        /// </summary>
        protected void DisableButton(string caption, int duration)
        {
            var btn = FindButtonByCaption(caption);
            if (btn != null) ApplicationContext.UIDispatcher.Invoke(new Action(() => btn.IsEnabled = false));
            if (duration > 0)
            {
                var timer = new Timer(duration);
                timer.Elapsed += (a, s) =>
                {
                    timer.Stop();
                    if (btn != null) ApplicationContext.UIDispatcher.Invoke(new Action(() => btn.IsEnabled = true));
                };
                timer.Start();
            }
        }

        /// <summary>
        /// Does nothing when duration is below 1, which also keeps the Timer constructor from
        /// getting zero. The disable uses the old caption, and the timer uses newCaption because
        /// the label text changed by then. RenameButton changes only the label, so _toolbarButtons
        /// keeps the original caption key throughout.
        /// </summary>
        protected void FlashRenameButton(string caption, string newCaption, int duration)
        {
            if (duration < 1) return;
            DisableButton(caption);
            RenameButton(caption, newCaption);
            var timer = new Timer(duration);
            timer.Elapsed += (a, s) =>
            {
                EnableButton(newCaption);
                RenameButton(newCaption, caption);
                timer.Stop();
            };
            timer.Start();
        }

        protected void EnableButton(string caption)
        {
            var btn = FindButtonByCaption(caption);

            if (btn != null) ApplicationContext.UIDispatcher.Invoke(new Action(() => btn.IsEnabled = true));
        }

        /// <summary>
        /// Empty strings throw ArgumentNullException as well. The new width is estimated at 6.3 px
        /// per character rather than measured: renaming to a 6-character caption gives a grid of 28
        /// + 37.8 = 65.8 and a button of 85.8.
        /// </summary>
        protected void RenameButton(string caption, string newCaption)
        {
            if (string.IsNullOrEmpty(caption)) throw new ArgumentNullException("caption");
            if (string.IsNullOrEmpty(newCaption)) throw new ArgumentNullException("newCaption");

            var btn = FindButtonByCaption(caption);

            if (btn == null) return;

            ApplicationContext.UIDispatcher.Invoke(new Action(() =>
            {
                var panel = btn.Content as Grid;

                // This return exits only the dispatched action.
                if (panel == null) return;

                var lbl = panel.Children
                    .Cast<UIElement>()
                    .SingleOrDefault(ctrl => (ctrl is Label) && (string)((Label)ctrl).Content == caption) as Label;

                if (lbl != null)
                {
                    panel.Width = 28 + 6.3 * newCaption.Length;
                    btn.Width = panel.Width + 20;
                    lbl.Content = newCaption;
                }
            }));
        }

        /// <summary>
        /// Empty; subclasses override it to release their own resources.
        /// </summary>
        public virtual void Dispose()
        { }
    }
}
