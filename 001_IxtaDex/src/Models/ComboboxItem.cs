/*
 * Holds one selectable list entry: text, code, value, type, six free-form flex strings, checked
 * and enabled flags, a color object and an image path. All properties but PreviewImgSrc simply
 * read or write their backing field without change notification. PreviewImgSrc builds a flag image
 * from Value.
 */
using System.IO;
using IxtaDex.Extensions;
using Xamarin.Forms;

namespace IxtaDex.Models;

public class ComboboxItem
{
    private string? _code;

    private string? _text;

    private string? _value;

    private string? _type;

    private string? _flex01;

    private string? _flex02;

    private string? _flex03;

    private string? _flex04;

    private string? _flex05;

    private string? _flex06;

    private bool _checked;

    /// <summary>
    /// Starts true, so a new item is enabled unless a caller turns it off.
    /// </summary>
    private bool _isEnabled = true;

    private object? _color;

    private string? _imgSource;

    public string? Code
    {
        get => _code;
        set => _code = value;
    }

    public string? Text
    {
        get => _text;
        set => _text = value;
    }

    public string? Value
    {
        get => _value;
        set => _value = value;
    }

    public string? Type
    {
        get => _type;
        set => _type = value;
    }

    public string? Flex01
    {
        get => _flex01;
        set => _flex01 = value;
    }

    public string? Flex02
    {
        get => _flex02;
        set => _flex02 = value;
    }

    public string? Flex03
    {
        get => _flex03;
        set => _flex03 = value;
    }

    public string? Flex04
    {
        get => _flex04;
        set => _flex04 = value;
    }

    public string? Flex05
    {
        get => _flex05;
        set => _flex05 = value;
    }

    public string? Flex06
    {
        get => _flex06;
        set => _flex06 = value;
    }
    public bool Checked
    {
        get => _checked;
        set => _checked = value;
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set => _isEnabled = value;
    }

    public object? Color
    {
        get => _color;
        set => _color = value;
    }

    public string? ImgSource
    {
        get => _imgSource;
        set => _imgSource = value;
    }

    public ImageSource? PreviewImgSrc
    {
        get
        {
            // Runs on every read, so Value must already be set. Because of the null-forgiving
            // operators, a Value with no country info throws here or on the next line instead of
            // yielding null.
            var countryInfo = ApplicationExtensions.GetCountryInfo(_value!);
            // The country ID picks the embedded resource IxtaDex.Resources.Flags.<ID>.png. The
            // stream is opened once per read, and the factory below returns that same stream.
            Stream stream = GetType().Assembly.GetManifestResourceStream($"IxtaDex.Resources.Flags.{countryInfo!.ID}.png")!;
            return ImageSource.FromStream(() => stream);
        }
    }

    public ComboboxItem()
    {
    }
}
