/*
 * Key-value row layout whose two write-only properties write their text straight into labels
 * created by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.CustomControls
{
	public partial class SummaryDetailsStackLayout : StackLayout
	{
		public SummaryDetailsStackLayout()
		{
			InitializeComponent();
		}

		public string KeyName { set => keyName.Text = value; }
		public string KeyValueName { set => keyValueName.Text = value; }
	}
}
