// Stand-in for the Basic4ppc library DesktopOnly (its OpenDialogEx), which no registry serves: it shows WinForms' OpenFileDialog.
using System.Windows.Forms;
namespace DesktopOnly
{
	public class OpenDialogEx
	{
		OpenFileDialog dialog = new OpenFileDialog();
		public string InitialDirectory
		{
			get { return dialog.InitialDirectory; }
			set { dialog.InitialDirectory = value; }
		}
		public bool MultiSelect
		{
			get { return dialog.Multiselect; }
			set { dialog.Multiselect = value; }
		}
		public string Filter
		{
			get { return dialog.Filter; }
			set { dialog.Filter = value; }
		}
		public string Title
		{
			get { return dialog.Title; }
			set { dialog.Title = value; }
		}
		public int Show()
		{
			return (int)dialog.ShowDialog();
		}
		public string[] GetFiles()
		{
			return dialog.FileNames;
		}
	}
}
