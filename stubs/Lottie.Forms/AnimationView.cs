// Stand-in for the Lottie.Forms package (not served here): the AnimationView members that the app's
// XAML and code use. Nothing is drawn; Play only marks the animation as playing.
using System;
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public string Animation { get; set; }
        public bool Loop { get; set; }
        public bool AutoPlay { get; set; }
        public bool IsPlaying { get; private set; }

        public event EventHandler OnClick;

        public void Play() => IsPlaying = true;

        /// <summary>What the platform renderer calls when the view is tapped.</summary>
        public void SendClick() => OnClick?.Invoke(this, EventArgs.Empty);
    }
}
