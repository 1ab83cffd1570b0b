/*
 * Custom controls with extra bindable properties: a view cell with a selected-row colour, a frame
 * with per-corner radii, and a plain entry subclass.
 */
using Xamarin.Forms;

namespace brilenix.CustomElements
{
    public class CustomViewCell : ViewCell
    {
        public static readonly BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(
            nameof(SelectedBackgroundColor), typeof(Color), typeof(CustomViewCell), Color.Default);

        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }
    }

    /// <summary>
    /// A frame whose corners can each have their own radius, as "20,20,0,0".
    /// </summary>
    public class CustomFrame : Frame
    {
        /// <summary>
        /// Hides Frame's own CornerRadiusProperty, which is a single float, with a CornerRadius
        /// struct so that four radii fit. Code that holds the control typed as Frame still reaches
        /// the base property.
        /// </summary>
        public static new readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
            nameof(CornerRadius), typeof(CornerRadius), typeof(CustomFrame), default(CornerRadius));

        public new CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }

    public class CustomEntry : Entry
    {
    }
}
