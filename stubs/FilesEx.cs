// Stand-in for the Basic4ppc library FilesEx, which no registry serves: only its FileMove.
using System.IO;
namespace FilesEx
{
	public class FilesEx
	{
		public bool FileMove(string source, string target)
		{
			try
			{
				File.Move(source, target);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
