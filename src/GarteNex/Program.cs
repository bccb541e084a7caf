namespace GarteNex
{
	using System;
	using System.Windows.Forms;
	using MultiLang;

	/// <summary>
	/// The program's window: a PropertyGrid that edits Settings.Instance, saved when the window
	/// closes.
	/// </summary>
	public class MainForm : Form
	{
		public MainForm()
		{
			Text = MultiLangStrings.ml_string(1, "Settings");
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			// Null when ILMergeConfig.xml does not parse: the grid then stays empty.
			grid.SelectedObject = Settings.Instance;
			Controls.Add(grid);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (Settings.Instance != null)
				Settings.Instance.Save();
			base.OnFormClosed(e);
		}

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
