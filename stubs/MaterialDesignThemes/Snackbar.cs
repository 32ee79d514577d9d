// Stand-in for MaterialDesignThemes.Wpf (not served here): a message queue and the bar that
// shows its messages one after another, each for the queue's duration.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
        private readonly Queue<object> pending = new();

        public SnackbarMessageQueue(TimeSpan messageDuration)
        {
            MessageDuration = messageDuration;
        }

        public bool DiscardDuplicates { get; set; }

        public TimeSpan MessageDuration { get; }

        /// <summary>The messages not shown yet, oldest first.</summary>
        public IReadOnlyCollection<object> Pending
        {
            get { lock (pending) return pending.ToArray(); }
        }

        public void Enqueue(object content)
        {
            lock (pending)
            {
                if (DiscardDuplicates && pending.Contains(content)) return;
                pending.Enqueue(content);
            }
        }

        internal object Dequeue()
        {
            lock (pending) return pending.Count > 0 ? pending.Dequeue() : null;
        }
    }

    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty =
            DependencyProperty.Register(nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar));

        private readonly DispatcherTimer timer = new();

        public Snackbar()
        {
            timer.Tick += (_, _) => ShowNext();
            Loaded += (_, _) => ShowNext();
            Unloaded += (_, _) => timer.Stop();
        }

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        private void ShowNext()
        {
            var message = MessageQueue?.Dequeue();
            Content = message;
            Visibility = message is null ? Visibility.Collapsed : Visibility.Visible;
            // While the queue is empty, the bar hides and checks it again every half second,
            // unlike MaterialDesign's bar, which its queue drives and which shows each message
            // with an animation.
            timer.Interval = message is null ? TimeSpan.FromMilliseconds(500) : MessageQueue.MessageDuration;
            timer.Start();
        }
    }
}
