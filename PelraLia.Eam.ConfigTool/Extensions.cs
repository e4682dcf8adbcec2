/*
 * Extension methods used throughout the tool. Publish keeps the one-argument form that the view
 * models call on the event aggregator, handing each message to the subscribers on the UI thread.
 */
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool
{
    public static class Extensions
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static void Publish(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.PublishOnUIThread(message);
        }
    }
}
