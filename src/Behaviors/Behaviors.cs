/*
 * Reusable XAML behaviors: a swipe-down gesture that closes popup views, and two trigger actions
 * that start or stop an endless rotate or fade animation. Each animation is committed under its
 * class name. A later Invoke on the same element can therefore abort exactly that animation before
 * restarting it or leaving it stopped.
 */
using Xamarin.Forms;

namespace brilenix.Behaviors
{
    public enum AnimationAction
    {
        Start,
        Stop
    }

    /// <summary>
    /// Lets the view follow a downward swipe; past ClosingEdge it slides out and the page method
    /// named by CloseAction is called, otherwise it slides back.
    /// </summary>
    public class SwipeDownToClosePopupPage : Behavior<View>
    {
        /// <summary>
        /// One recognizer per behavior instance, added on attach and removed on detach. _view keeps
        /// the attached view for the pan handler, so an instance serves one view at a time.
        /// </summary>
        private readonly PanGestureRecognizer _pan = new PanGestureRecognizer();
        private View _view;

        public string CloseAction { get; set; }

        public double ClosingEdge { get; set; }

        public uint ClosingTimeInMs { get; set; }

        protected override void OnAttachedTo(View view)
        {
            base.OnAttachedTo(view);
            _view = view;
            _pan.PanUpdated += OnPanUpdated;
            view.GestureRecognizers.Add(_pan);
        }

        protected override void OnDetachingFrom(View view)
        {
            _pan.PanUpdated -= OnPanUpdated;
            view.GestureRecognizers.Remove(_pan);
            base.OnDetachingFrom(view);
        }

        private async void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Running)
            {
                // Only downward drags move the view; dragging above the start point clamps it to
                // 0.
                _view.TranslationY = e.TotalY > 0 ? e.TotalY : 0;
            }
            else if (e.StatusType == GestureStatus.Completed && _view.TranslationY > ClosingEdge)
            {
                // Slides the view out by its own height past the current offset. The code then
                // walks up the Parent links to the first Page and calls that page's method named
                // CloseAction with no arguments. Nothing is called if no Page or no such method is
                // found.
                await _view.TranslateTo(0, _view.TranslationY + _view.Height, ClosingTimeInMs);
                var page = _view.Parent;
                while (page != null && !(page is Page))
                    page = page.Parent;

                page?.GetType().GetMethod(CloseAction)?.Invoke(page, null);
                // The offset is reset after the close so the view sits in place if it is shown
                // again.
                _view.TranslationY = 0;
            }
            else if (e.StatusType != GestureStatus.Started)
            {
                // Covers a cancelled drag and a completed drag that stopped at or above
                // ClosingEdge: the view animates back to rest.
                await _view.TranslateTo(0, 0, ClosingTimeInMs);
            }
        }
    }

    /// <summary>
    /// Start turns the element round and round until Stop.
    /// </summary>
    public class RotateAnimationTrigger : TriggerAction<VisualElement>
    {
        public AnimationAction Action { get; set; }

        protected override void Invoke(VisualElement sender)
        {
            // Aborting first keeps a repeated Start from stacking animations, and lets Stop leave
            // the element upright.
            sender.AbortAnimation(nameof(RotateAnimationTrigger));
            sender.Rotation = 0;
            if (Action == AnimationAction.Start)
            {
                // One full turn, 0 to 360 degrees, every 1000 ms, repeated until aborted.
                new Animation(value => sender.Rotation = value, 0, 360)
                    .Commit(sender, nameof(RotateAnimationTrigger), length: 1000, repeat: () => true);
            }
        }
    }

    /// <summary>
    /// Start fades the element in and out, as a placeholder that is loading, until Stop.
    /// </summary>
    public class FadeAnimationTrigger : TriggerAction<VisualElement>
    {
        public AnimationAction Action { get; set; }

        protected override void Invoke(VisualElement sender)
        {
            sender.AbortAnimation(nameof(FadeAnimationTrigger));
            sender.Opacity = 1;
            if (Action == AnimationAction.Start)
            {
                // Two halves of a 1600 ms cycle: opacity goes from 1 to 0.3 over the first 800 ms
                // and back to 1 over the second.
                new Animation
                {
                    { 0, 0.5, new Animation(value => sender.Opacity = value, 1, 0.3) },
                    { 0.5, 1, new Animation(value => sender.Opacity = value, 0.3, 1) }
                }.Commit(sender, nameof(FadeAnimationTrigger), length: 1600, repeat: () => true);
            }
        }
    }
}
