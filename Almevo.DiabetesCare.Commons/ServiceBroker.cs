/*
 * Starts named threads that take the application's culture from GlobalizationService for both
 * formatting and resource lookup. Work run off the calling thread therefore formats and localizes
 * text the same way. The second overload passes one object argument to the thread body.
 */
using System.Threading;
using Almevo.DiabetesCare.Globalization;

namespace Almevo.DiabetesCare.Commons
{
    public class ServiceBroker
    {
        public static void RunInThread(string name, bool isBackground, ThreadStart action)
        {
            Thread th = new Thread(action);
            // A background thread does not keep the process alive once all foreground threads have
            // ended.
            th.IsBackground = isBackground;
            th.Name = name;
            th.CurrentCulture = GlobalizationService.CurrentCultureInfo;
            th.CurrentUICulture = GlobalizationService.CurrentCultureInfo;
            th.Start();
        }

        public static void RunInThread(string name, bool isBackground, ParameterizedThreadStart action,object parameters)
        {
            Thread th = new Thread(action);
            th.IsBackground = isBackground;
            th.Name = name;
            th.CurrentCulture = GlobalizationService.CurrentCultureInfo;
            th.CurrentUICulture = GlobalizationService.CurrentCultureInfo;
            th.Start(parameters);
        }
    }
}
