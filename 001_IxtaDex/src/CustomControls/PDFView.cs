/*
 * WebView whose Uri setter prefixes the address with a Google Docs viewer URL only if IsPDF was
 * set true before Uri.
 */
using System;
using Xamarin.Forms;

namespace IxtaDex.CustomControls
{
	public class PDFView : WebView
	{
		private bool _isWebUrl;

		public PDFView()
		{

		}

	
		public string Uri { set => Source = _isWebUrl ? "https://docs.google.com/viewer?url=" + value : value;}
		public bool IsPDF { set => _isWebUrl = value; }
	}
}
