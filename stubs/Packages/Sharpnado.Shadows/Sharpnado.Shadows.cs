// Stand-in for the NuGet package Sharpnado.Shadows (namespace Sharpnado.Shades), with the members 003 uses:
// Shadows (a ContentView holding CornerRadius and Shades around its content), Shade, and the SingleShade markup
// extension that makes a one-shade collection. A plain view here: it holds the values and shows its content.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Sharpnado.Shades
{
    /// <summary>
    /// This draws no shadow: CornerRadius and Shades are only stored, whereas the package renders
    /// each shade behind the content.
    /// </summary>
    public class Shadows : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Shadows), 0);

        public static readonly BindableProperty ShadesProperty = BindableProperty.Create(nameof(Shades), typeof(IEnumerable<Shade>), typeof(Shadows));

        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public IEnumerable<Shade> Shades
        {
            get => (IEnumerable<Shade>)GetValue(ShadesProperty);
            set => SetValue(ShadesProperty, value);
        }
    }

    public class Shade : BindableObject
    {
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(Point), typeof(Shade), new Point(0, 0));

        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(Shade), 0.24);

        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Shade), Color.Black);

        public Point Offset
        {
            get => (Point)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        public double Opacity
        {
            get => (double)GetValue(OpacityProperty);
            set => SetValue(OpacityProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }

    public class SingleShadeExtension : IMarkupExtension<ReadOnlyCollection<Shade>>
    {
        public Point Offset { get; set; }
        public double Opacity { get; set; } = 0.24;
        public Color Color { get; set; } = Color.Black;

        public ReadOnlyCollection<Shade> ProvideValue(System.IServiceProvider serviceProvider)
        {
            return new ReadOnlyCollection<Shade>(new[] { new Shade { Offset = Offset, Opacity = Opacity, Color = Color } });
        }

        object IMarkupExtension.ProvideValue(System.IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
