// Stand-in for the FreeTextBox rich-text editor control, which can't be had here: a plain
// multi-line text box with the members the site calls. Its HTML is typed in as text, so there
// are no toolbar media pictures for ConvertMedia to turn back into scripts.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
	public enum AutoConfigure
	{
		None,
		Minimal,
		Alternate,
		EnableAll,
		MaximumSafety20
	}

	[ValidationProperty("Text")]
	public class FreeTextBox : TextBox
	{
		public FreeTextBox()
		{
			TextMode = TextBoxMode.MultiLine;
			Rows = 12;
			Columns = 80;
		}

		public AutoConfigure AutoConfigure { get; set; }

		public bool ConvertMedia { get; set; }

		/// <summary>The text ready to go between quotes in SQL.</summary>
		public string InDataBaseText
		{
			get { return Text.Replace("'", "''"); }
		}
	}
}
