/*
 * Names three alignment choices for an image: left, right and center.
 */
using Xamarin.Forms;
namespace Abs.Controls
{
    public enum ImgAlignment
    {
        Left,
        Right,
        Center
    }
}
