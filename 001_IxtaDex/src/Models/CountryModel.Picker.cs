namespace IxtaDex.Models;

/// <summary>
/// What the country pickers show and hand back: the country, its region and calling code, and
/// its flag.
/// </summary>
public partial class CountryModel
{
    private string? _code;
    private string? _name;
    private string? _country;
    private string? _iso;
    private string? _phonecode;
    private string? _value;
    private string? _urlSvgFlag;
    private string? _imagePath;
    private string? _imageWidth;
    private string? _imageHeight;
    private bool _isSelected;
    private bool _showBottomBLine;

    public string? Code { get => _code; set { _code = value; OnPropertyChanged(); } }

    public string? Name { get => _name; set { _name = value; OnPropertyChanged(); } }

    public string? Country { get => _country; set { _country = value; OnPropertyChanged(); } }

    public string? Iso { get => _iso; set { _iso = value; OnPropertyChanged(); } }

    public string? Phonecode { get => _phonecode; set { _phonecode = value; OnPropertyChanged(); } }

    public string? Value { get => _value; set { _value = value; OnPropertyChanged(); } }

    public string? UrlSvgFlag { get => _urlSvgFlag; set { _urlSvgFlag = value; OnPropertyChanged(); } }

    public string? ImagePath { get => _imagePath; set { _imagePath = value; OnPropertyChanged(); } }

    public string? ImageWidth { get => _imageWidth; set { _imageWidth = value; OnPropertyChanged(); } }

    public string? ImageHeight { get => _imageHeight; set { _imageHeight = value; OnPropertyChanged(); } }

    public bool IsSelected { get => _isSelected; set { _isSelected = value; OnPropertyChanged(); } }

    public bool ShowBottomBLine { get => _showBottomBLine; set { _showBottomBLine = value; OnPropertyChanged(); } }
}
