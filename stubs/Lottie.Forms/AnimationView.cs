// Stand-in for Lottie.Forms (not served): a view that holds which animation plays and how; it draws
// nothing, and the text device prints the animation's name.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public enum AnimationSource
    {
        AssetOrBundle
    }

    public enum RepeatMode
    {
        Restart,
        Reverse
    }

    /// <summary>
    /// This stub draws nothing, unlike Lottie.Forms, whose view plays the animation.
    /// </summary>
    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(object), typeof(AnimationView));

        public static readonly BindableProperty AnimationSourceProperty =
            BindableProperty.Create(nameof(AnimationSource), typeof(AnimationSource), typeof(AnimationView));

        public static readonly BindableProperty ImageAssetsFolderProperty =
            BindableProperty.Create(nameof(ImageAssetsFolder), typeof(string), typeof(AnimationView));

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView));

        public static readonly BindableProperty RepeatModeProperty =
            BindableProperty.Create(nameof(RepeatMode), typeof(RepeatMode), typeof(AnimationView));

        public static readonly BindableProperty SpeedProperty =
            BindableProperty.Create(nameof(Speed), typeof(float), typeof(AnimationView), 1f);

        public object Animation
        {
            get => GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public AnimationSource AnimationSource
        {
            get => (AnimationSource)GetValue(AnimationSourceProperty);
            set => SetValue(AnimationSourceProperty, value);
        }

        public string ImageAssetsFolder
        {
            get => (string)GetValue(ImageAssetsFolderProperty);
            set => SetValue(ImageAssetsFolderProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public RepeatMode RepeatMode
        {
            get => (RepeatMode)GetValue(RepeatModeProperty);
            set => SetValue(RepeatModeProperty, value);
        }

        public float Speed
        {
            get => (float)GetValue(SpeedProperty);
            set => SetValue(SpeedProperty, value);
        }
    }
}
