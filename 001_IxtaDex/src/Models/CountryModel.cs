/*
 * Holds a country's name, codes, phone code, flag URL or path, image size and list display flags.
 * It exposes a PropertyChanged event, raised only through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxtaDex.Models;

public partial class CountryModel : INotifyPropertyChanged
{
    private string? _flagUrl;

    private string? _countryName;

    private string? _countryCode;

    public string? FlagUrl
    {
        get => _flagUrl;
        set => _flagUrl = value;
    }

    public string? CountryName
    {
        get => _countryName;
        set => _countryName = value;
    }

    public string? CountryCode
    {
        get => _countryCode;
        set => _countryCode = value;
    }

    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? Country { get; set; }
    public string? Iso { get; set; }
    public string? Phonecode { get; set; }
    public string? Value { get; set; }
    public string? UrlSvgFlag { get; set; }
    public string? ImagePath { get; set; }
    public string? ImageWidth { get; set; }
    public string? ImageHeight { get; set; }
    public bool IsSelected { get; set; }
    public bool ShowBottomBLine { get; set; }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// With CallerMemberName, a call from inside a property accessor passes that property's name. A
    /// call from elsewhere without an argument passes the calling member's name.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
