/*
 * Label that stores stroke colour, stroke thickness and custom font size in write-only fields,
 * which nothing in this class reads back.
 */
using Xamarin.Forms;

namespace IxtaDex.CustomControls
{
	public class StrokeLabel : Label
	{
		private Color _strokeColor;
		private int _strokeThickness;
		private int _customFontSize;

		public StrokeLabel()
		{
			
		}

		public Color StrokeColor { set => _strokeColor = value; }
		public int StrokeThickness { set => _strokeThickness = value; }
		public int CustomFontSize { set => _customFontSize = value; }
	}
}
