/*
 * Loops an animation by swapping ccAnimation's template among the ControlTemplate resources keyed
 * in _res. Each load starts a background thread that applies one frame on the UI thread, then
 * sleeps 1.5 seconds, until the control is hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Threading;
using Almevo.DiabetesCare.DomainModel.Repositories;
using System.Windows.Threading;

namespace Almevo.DiabetesCare.Shell.Views.Wizards.DeviceConnection
{
    /// <summary>
    /// Interaction logic for ChooseBluetoothDeviceContent.xaml
    /// </summary>
    public partial class ChooseBluetoothDevicesContent : UserControl
    {
        private string[] _res = new string[] {"ctA1","ctA2","ctA3","ctA4","ctA5","ctA6","ctA7","ctA8","ctA9","ctA10","ctA11","ctA12","ctA13","ctA14","ctA15"};
        /// <summary>
        /// Next index into _res. It is not reset on reload, so a restarted animation resumes where
        /// it stopped.
        /// </summary>
        private int _frame = 0;
        private Thread th;
        /// <summary>
        /// This is set after the Loaded handler is attached, which is fine because Loaded fires
        /// only after the constructor returns.
        /// </summary>
        private readonly ThreadStart _animate;
        private bool _loaded = false;

        public ChooseBluetoothDevicesContent()
        {
            InitializeComponent();
            Loaded += (s, a) => {
                // Loaded comes again when the control is shown again; the animation starts on a new
                // thread unless the last one still runs.
                if (th != null && th.IsAlive) return;
                // A background thread does not keep the process alive on exit.
                th = new Thread(_animate) { IsBackground = true };
                th.Start();
            };
            _animate = () =>
             {
                 while (IsVisible)
                 {
                     // The template must change on the UI thread. Invoke blocks until the frame is
                     // applied.
                     this.Dispatcher.Invoke(new Action(() =>
                     {
                         var template = (ControlTemplate)this.Resources[_res[_frame]];
                         this.ccAnimation.Template = template;
                         _frame++;
                         // After index 14 (ctA15), _frame becomes 15, equals Length, and wraps to
                         // 0.
                         if (_frame == _res.Length) _frame = 0;
                     }), DispatcherPriority.Send);
                     Thread.Sleep(1500);
                 }
             };
        }
    }
}
