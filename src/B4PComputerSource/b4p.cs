/*
 * A Windows Forms utility that trims a chosen number of characters from the start or the end of
 * the names of several selected files, previews the results in a list and then renames the files
 * on disk. Startup runs in a fixed order: the constructor sets up helpers and thread data,
 * initialize builds every control and registers the handlers in htSubs, _globals resets the name
 * arrays, _main_app_start shows the form and creates the dialog and file helpers, and
 * Application.Run starts the message loop. Three parallel arrays carry state between the handlers.
 * _main_files holds the full paths as selected, _main_filescurrent holds the names last shown
 * after a single-direction trim, and _main_filesnew holds the names that Apply will write. Open
 * fills all three, the two spinner handlers rebuild the preview, Undo restores the original names,
 * and Apply performs the renames and moves files back if one of them fails.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using Dbasic.EnhancedControls;
using System.Collections;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Net.Mime;
using System.Globalization;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using StringsEx;
using FilesEx;
using Timer = System.Windows.Forms.Timer;
namespace Dbasic
{
	/// <summary>
	/// Holds the whole program state: shared tables of controls and handlers, the form and its
	/// controls, and the event handlers that read and write the three file-name arrays.
	/// </summary>
	public class b4p
	{
		/// <summary>
		/// Every number-to-string and string-to-number conversion in the handlers passes this
		/// culture, so loop indexes and spinner values always format as plain digits with '.' as
		/// the decimal separator, whatever the user's regional settings are.
		/// </summary>
		public static CultureInfo cul = new CultureInfo("en-US", false);
		public Color transColor = Color.Violet;
		public SolidBrush foreBrush = new SolidBrush(Color.Violet);
		/// <summary>
		/// Maps handler keys of the form control name, underscore, event name (for example
		/// "__main_btnapply_click") to del0 delegates; initialize fills it with Hashtable.Add,
		/// which throws on a duplicate key.
		/// </summary>
		public Hashtable htSubs = new Hashtable();
		/// <summary>
		/// Maps control names such as "__main_listbox1" to their objects; ShowError and
		/// CloseProgram walk it to pause, stop or dispose timers, forms and other disposables.
		/// </summary>
		public CHtControls htControls = new CHtControls();
		public ASCIIEncoding ae = new ASCIIEncoding();
		public CEnhancedForm mainForm;
		public CEnhancedForm shownForm = null;
		public CEnhancedObject CEnhancedObject;
		public const double fixX = 1;
		public const double fixY = 1;
		public string sender = "";
		public Hashtable htStreams = new Hashtable();
		public System.Collections.CaseInsensitiveComparer caseNotCompare;
		public System.Collections.Comparer caseCompare;
		public CCompareNumbers numbersCompare;
		/// <summary>
		/// Set by ShowError when the user declines to continue and by CloseProgram; once true,
		/// later errors are dropped without a prompt, which keeps a closing program from showing
		/// more message boxes.
		/// </summary>
		public bool quitFlag = false;
		private Other Other;
		Random rnd = new Random();
		object[] localVars;
		public string dateFormat = "MM/dd/yyyy";
		public string timeFormat = "HH:mm";
		public int screenY = 268;
		public int screenX = 238;
		public static bool autoScale = false;
		public static string cPPC;
		public string b4pdir;
		public static double scaleX = 1;
		public static double scaleY = 1;
		public string icon = "";
		public Thread tdRunning;
		public Exception lastError = null;
		public ArrayList alFormsDisplayOrder;
		/// <summary>
		/// Handler signatures with zero to three string arguments, all returning a string; every
		/// handler in this class uses del0 and returns "".
		/// </summary>
		public delegate string del0();
		public delegate string del1(string a);
		public delegate string del2(string a,string b);
		public delegate string del3(string a,string b,string c);
		[STAThread]
		static void Main(string[] args)
		{
			new b4p(args);
		}
		/// <summary>
		/// Attaches a handler at run time: controls that implement IEnhancedControl register the
		/// event themselves, and any other object is passed by name to CEnhancedObject.
		/// </summary>
		void AddRuntimeEvent(string name, string eventName, string subName)
		{
			if (htControls[name] is IEnhancedControl)
				((IEnhancedControl)htControls[name]).AddRunTimeEvent(eventName, subName);
			else
				CEnhancedObject.AddRunTimeEvent(htControls[name], name, eventName, subName);
		}
		/// <summary>
		/// String equality in which "" and "0" also count as equal in either order, so an unset
		/// value matches zero; ("", "0") and ("0", "") give true, while ("0", "00") gives false.
		/// </summary>
		public bool CompareEqual(string lSide, string rSide)
		{
			if ((lSide == "" && rSide == "0") || (lSide == "0" && rSide == ""))
				return true;
			return lSide == rSide;
		}
		/// <summary>
		/// One-sided form of CompareEqual: only an empty left side matches "0" on the right. Apply
		/// uses it to test the "false" result of a move, where that extra case cannot arise.
		/// </summary>
		public bool LCompareEqual(string lSide, string rSide)
		{
			if (lSide == "" && rSide == "0")
				return true;
			return lSide == rSide;
		}
		/// <summary>
		/// Mirror of LCompareEqual: only "0" on the left matches an empty right side.
		/// </summary>
		public bool RCompareEqual(string lSide, string rSide)
		{
			if (lSide == "0" && rSide == "")
				return true;
			return lSide == rSide;
		}
		/// <summary>
		/// Reports an exception from a handler and asks whether to continue. It returns true when
		/// the program is quitting, either already or because the user chose No, and false when
		/// running should go on; the handlers in this class ignore the return value.
		/// </summary>
		public bool ShowError(Exception ex,string subName)
		{
			Cursor.Current = Cursors.Default;
			if (quitFlag)
				return true;
			ArrayList alDisabled = new ArrayList();
			object o;
			// Only timers that were running are paused and recorded, so a timer that was already
			// off is not switched on again when the user continues.
			foreach (DictionaryEntry de in htControls)
			{
				o = de.Value;
				if (o is Timer)
				{
					if (((Timer)o).Enabled)
					{
						((Timer)o).Enabled = false;
						alDisabled.Add(o);
					}
				}
			}
			// Choosing No sets quitFlag before closing mainForm, so any error raised during the
			// close returns at the quitFlag check without showing another prompt.
			if (MessageBox.Show("An error occurred on sub " + subName + ".\r\n\r\n"
				+ ex.Message + "\r\n" + "Continue?", "Basic4ppc", MessageBoxButtons.YesNo,
				MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1) == DialogResult.No)
			{
				quitFlag = true;
				if (mainForm != null)
					mainForm.Close();
				return true;
			}
			else
			{
				// Choosing Yes restarts exactly the timers paused above and leaves the interrupted
				// handler's partial work as it stands.
				foreach (Timer timer in alDisabled)
				{
					timer.Enabled = true;
				}
				return false;
			}
		}
		/// <summary>
		/// Shuts the program down: it clears the htShemotAzamim map, closes and forgets every
		/// stream in htStreams, closes every form except mainForm, stops timers and disposes every
		/// disposable control before ending the message loop. The exit handlers reach this only
		/// when mainForm is null.
		/// </summary>
		public void CloseProgram()
		{
			quitFlag = true;
			shownForm = null;
			if (CEnhancedObject.htShemotAzamim != null)
				CEnhancedObject.htShemotAzamim.Clear();
			foreach (DictionaryEntry de in htStreams)
				((IStream)de.Value).Close();
			htStreams.Clear();
			object o;
			foreach (DictionaryEntry de in htControls)
			{
				o = de.Value;
				if (o is CEnhancedForm && o != mainForm)
					((CEnhancedForm)o).Close();
				else if (o is Timer)
					((Timer)o).Enabled = false;
				// A failure while disposing one control is swallowed, so the loop still reaches
				// every remaining entry before htControls is cleared.
				try
				{
					if (o != null && o is IDisposable)
						((IDisposable)o).Dispose();
				}
				catch { }
			}
			htControls.Clear();
			// Forces a collection after the tables are cleared, and then ends the message loop of
			// the current thread.
			GC.Collect();
			Application.ExitThread();
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Program entry point. The steps must run in this order, because _main_app_start needs the
		/// controls that initialize builds and the empty arrays that _globals sets up. Any
		/// exception during startup ends in a single load-error message box instead of the error
		/// prompt.
		/// </summary>
		public b4p(string[] args)
		{
			try
			{
				// CEnhancedObject and Other are created first: _main_app_start writes into
				// CEnhancedObject.htShemotAzamim, and Apply calls Other.Shell.
				CEnhancedObject = new CEnhancedObject(this);
				Other = new Other(this);
				tdRunning = Thread.CurrentThread;
				b4pdir = Application.StartupPath;
				cPPC = "false";
				alFormsDisplayOrder = new ArrayList();
				// cPPC is always "false" here, so the "cPPC" slot receives false. These named
				// slots are stored on the starting thread before any control is constructed.
				Thread.SetData(Thread.GetNamedDataSlot("cPPC"), bool.Parse(b4p.cPPC));
				Thread.SetData(Thread.GetNamedDataSlot("optimized"), true);
				Thread.SetData(Thread.GetNamedDataSlot("b4p"), this);
				Thread.SetData(Thread.GetNamedDataSlot("version"), 6.9);
				this.args = args;
				initialize();
				_globals();
				_main_app_start();
				// The message loop starts only if shownForm was set during startup; otherwise the
				// constructor returns and Main ends with no window running.
				if (shownForm != null)
					Application.Run(shownForm);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error loading program.\n" + ex.Message,
					"Basic4ppc", MessageBoxButtons.OK, MessageBoxIcon.Stop,
					MessageBoxDefaultButton.Button1);
			}
		}
		#region B4PPCProgram
		string[] args;
		/// <summary>
		/// Parallel arrays, indexed alike, that are filled by Open. The spinner handlers loop over
		/// the length of _main_files and write into the other two at the same index, so all three
		/// must keep the same length.
		/// </summary>
		string[] _main_files;
		string[] _main_filescurrent;
		string[] _main_filesnew;
		/// <summary>
		/// Starts all three arrays empty. Before any file is opened, the handlers' loops get an
		/// upper bound of -1 and skip their bodies, and Apply returns early.
		/// </summary>
		string _globals()
		{
			_main_files = new string[0];
			_main_filescurrent = new string[0];
			_main_filesnew = new string[0];
			return "";
		}
		/// <summary>
		/// Shows the main form and then creates the open-file dialog and the string and file
		/// helpers. Each helper is stored both by name in htControls and by object in
		/// htShemotAzamim.
		/// </summary>
		string _main_app_start()
		{
			try
			{
				_main_form1.show();
				// If a helper is already registered under this name, its reverse entry is removed
				// from htShemotAzamim before a new one replaces it, so that map never keeps a
				// stale object.
				if (htControls["__main_odex"] != null) CEnhancedObject.htShemotAzamim.Remove(htControls["__main_odex"]);
				_main_odex = new DesktopOnly.OpenDialogEx();
				_main_odex.InitialDirectory = "%USERPROFILE%\\My Computer";
				htControls["__main_odex"] = _main_odex;
				CEnhancedObject.htShemotAzamim[_main_odex] = "__main_odex";
				// Multi-select must be on, because the handlers expect GetFiles to return every
				// chosen path as an array.
				_main_odex.MultiSelect = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				_main_odex.Filter = (("所有文件|*.*" == null ? "" : "所有文件|*.*"));
				_main_odex.Title = (("选择文件" == null ? "" : "选择文件"));
				if (htControls["__main_stringsex"] != null) CEnhancedObject.htShemotAzamim.Remove(htControls["__main_stringsex"]);
				_main_stringsex = new StringsEx.StringsEx();
				htControls["__main_stringsex"] = _main_stringsex;
				CEnhancedObject.htShemotAzamim[_main_stringsex] = "__main_stringsex";
				if (htControls["__main_filesex"] != null) CEnhancedObject.htShemotAzamim.Remove(htControls["__main_filesex"]);
				_main_filesex = new FilesEx.FilesEx();
				htControls["__main_filesex"] = _main_filesex;
				CEnhancedObject.htShemotAzamim[_main_filesex] = "__main_filesex";
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_app_start");
				return "";
			}
		}
		/// <summary>
		/// Loads a new selection. The list is cleared first, so a dialog result of "2" leaves the
		/// list empty while the arrays keep the previous selection. In both cases both spinners are
		/// reset to 0 and enabled, and Undo and Apply are disabled until a trim is previewed.
		/// </summary>
		string _main_menuopen_click()
		{
			string localVar0 = "";
			string localVar1 = "";
			try
			{
				_main_listbox1.Items.Clear();
				// Any dialog result other than "2" loads the selection, and each of the three
				// arrays is filled by its own GetFiles call.
				if (_main_odex.Show().ToString(cul) != "2")
				{
					_main_files = _main_odex.GetFiles();
					_main_filescurrent = _main_odex.GetFiles();
					_main_filesnew = _main_odex.GetFiles();
					localVar0 = "0";
					// The loop runs on a double counter, while the array index is kept as the
					// string localVar0 and parsed each time; the last statement of the body sets
					// localVar0 to counter + 1. For three files the counter takes the values 0, 1
					// and 2.
					for (double localVar2 = localVar0 == "" ? 0 : double.Parse(localVar0, cul), localVar3 = _main_files.GetLength(0) - 1; localVar2 <= localVar3; localVar2 = localVar2 + 1)
					{
						string localVarTemp3;
						// Only the file name part is listed. The full paths stay in _main_files,
						// because Apply needs them for the move source and for the directory.
						_main_listbox1.Items.Add(Path.GetFileName((_main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])));
						localVar0 = localVarTemp3 = (localVar2 + 1).ToString(cul);
					}
				}
				// Resetting both spinners to 0 means the next trim starts from the untouched names
				// in _main_files.
				_main_numhead.Value = 0;
				_main_numrear.Value = 0;
				_main_numhead.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				_main_numrear.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				_main_btnundo.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
				_main_btnapply.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_menuopen_click");
				return "";
			}
		}
		/// <summary>
		/// Closes mainForm when one is set and lets the form's closing handle cleanup; otherwise it
		/// calls CloseProgram directly.
		/// </summary>
		string _main_menuexit_click()
		{
			try
			{
				if (mainForm != null)
					mainForm.Close();
				else
					CloseProgram();
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_menuexit_click");
				return "";
			}
		}
		/// <summary>
		/// Shows a fixed message box with the program name and author, and discards the button
		/// result.
		/// </summary>
		string _main_menuabout_click()
		{
			try
			{
				MessageBox.Show(("剪刀手爱德华 1.0 作者：trimmer.author@mail.example" == null ? "" : "剪刀手爱德华 1.0 作者：trimmer.author@mail.example"), ("longnamekiller 1.0" == null ? "" : "longnamekiller 1.0"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1).ToString(cul);
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_menuabout_click");
				return "";
			}
		}
		/// <summary>
		/// Rebuilds the preview after the head count changes by removing numhead.Value characters
		/// from the front of each name. The source of the names depends on whether a tail trim is
		/// already in effect.
		/// </summary>
		string _main_numhead_valuechanged()
		{
			string localVar0 = "";
			string localVar1 = "";
			string localVar2 = "";
			string localVar3 = "";
			string localVar4 = "";
			string localVar5 = "";
			try
			{
				_main_btnundo.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				_main_btnapply.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				// With no tail trim, each change recomputes from the original names, so lowering
				// the count from 3 to 2 gives back a character. For "abcdef.txt", a head value of
				// 3 produces "def.txt".
				if ((_main_numrear.Value).ToString(cul) == "0")
				{
					localVar0 = "0";
					for (double localVar6 = localVar0 == "" ? 0 : double.Parse(localVar0, cul), localVar7 = _main_files.GetLength(0) - 1; localVar6 <= localVar7; localVar6 = localVar6 + 1)
					{
						string localVarTemp7;
						// String.Remove throws when the count is longer than the name, for example
						// 12 on "abcdef.txt"; the catch passes that to ShowError, and the list is
						// left as it was before this change.
						_main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] = Path.GetFileName((_main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])).Remove(0, (int)_main_numhead.Value);
						localVar0 = localVarTemp7 = (localVar6 + 1).ToString(cul);
					}
					_main_listbox1.Items.Clear();
					localVar3 = "0";
					for (double localVar6 = localVar3 == "" ? 0 : double.Parse(localVar3, cul), localVar7 = _main_filesnew.GetLength(0) - 1; localVar6 <= localVar7; localVar6 = localVar6 + 1)
					{
						string localVarTemp7;
						_main_listbox1.Items.Add((_main_filesnew[localVar3 == "" ? 0 : int.Parse(localVar3, cul)] == null ? "" : _main_filesnew[localVar3 == "" ? 0 : int.Parse(localVar3, cul)]));
						// Records the head-trimmed names as shown, so a later tail change that
						// finds the head count non-zero trims from these names.
						_main_filescurrent[localVar3 == "" ? 0 : int.Parse(localVar3, cul)] = _main_listbox1.Items[localVar3 == "" ? 0 : int.Parse(localVar3, cul)].ToString();
						localVar3 = localVarTemp7 = (localVar6 + 1).ToString(cul);
					}
				}
				else
				{
					// Once a tail trim exists, the tail spinner is locked and the head trim works
					// on _main_filescurrent, which holds the tail-trimmed names.
					// _main_filescurrent is not updated in this branch, so each head change
					// recomputes from the same base.
					_main_numrear.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
					localVar0 = "0";
					for (double localVar6 = localVar0 == "" ? 0 : double.Parse(localVar0, cul), localVar7 = _main_files.GetLength(0) - 1; localVar6 <= localVar7; localVar6 = localVar6 + 1)
					{
						string localVarTemp7;
						// Path.GetFileName is applied again to an entry that already holds a bare
						// name, which leaves the name unchanged.
						_main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] = Path.GetFileName((_main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])).Remove(0, (int)_main_numhead.Value);
						localVar0 = localVarTemp7 = (localVar6 + 1).ToString(cul);
					}
					_main_listbox1.Items.Clear();
					localVar3 = "0";
					for (double localVar6 = localVar3 == "" ? 0 : double.Parse(localVar3, cul), localVar7 = _main_filesnew.GetLength(0) - 1; localVar6 <= localVar7; localVar6 = localVar6 + 1)
					{
						string localVarTemp7;
						_main_listbox1.Items.Add((_main_filesnew[localVar3 == "" ? 0 : int.Parse(localVar3, cul)] == null ? "" : _main_filesnew[localVar3 == "" ? 0 : int.Parse(localVar3, cul)]));
						localVar3 = localVarTemp7 = (localVar6 + 1).ToString(cul);
					}
				}
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_numhead_valuechanged");
				return "";
			}
		}
		/// <summary>
		/// Restores the list to the original file names and re-enables both spinners at 0. The next
		/// spinner change then takes the branch that reads _main_files, because the other count is
		/// 0.
		/// </summary>
		string _main_btnundo_click()
		{
			string localVar0 = "";
			string localVar1 = "";
			try
			{
				_main_numhead.Value = 0;
				_main_numrear.Value = 0;
				_main_numhead.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				_main_numrear.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				_main_listbox1.Items.Clear();
				localVar0 = "0";
				for (double localVar2 = localVar0 == "" ? 0 : double.Parse(localVar0, cul), localVar3 = _main_files.GetLength(0) - 1; localVar2 <= localVar3; localVar2 = localVar2 + 1)
				{
					string localVarTemp3;
					_main_listbox1.Items.Add(Path.GetFileName((_main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])));
					localVar0 = localVarTemp3 = (localVar2 + 1).ToString(cul);
				}
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_btnundo_click");
				return "";
			}
		}
		/// <summary>
		/// Rebuilds the preview after the tail count changes by removing numrear.Value characters
		/// just before the last dot of each name, so the extension is kept. Like the head handler,
		/// it reads the original names when the other count is 0, and otherwise it locks the head
		/// spinner and works on the head-trimmed names in _main_filescurrent.
		/// </summary>
		string _main_numrear_valuechanged()
		{
			string localVar0 = "";
			string localVar1 = "";
			string localVar2 = "";
			string localVar3 = "";
			string localVar4 = "";
			string localVar5 = "";
			string localVar6 = "";
			string localVar7 = "";
			string localVar8 = "";
			string localVar9 = "";
			string localVar10 = "";
			string localVar11 = "";
			try
			{
				_main_btnundo.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				_main_btnapply.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
				if ((_main_numhead.Value).ToString(cul) == "0")
				{
					localVar0 = "0";
					for (double localVar12 = localVar0 == "" ? 0 : double.Parse(localVar0, cul), localVar13 = _main_files.GetLength(0) - 1; localVar12 <= localVar13; localVar12 = localVar12 + 1)
					{
						string localVarTemp13;
						// The name goes through _main_stringsex.Reverse, and the position of the
						// first "." in the result is stored as a string in localVar1. When that
						// call reverses the characters, this position equals the number of
						// characters after the last dot.
						localVar2 = _main_stringsex.Reverse(Path.GetFileName((_main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])));
						localVar1 = localVar2.IndexOf((("." == null ? "" : ".")), 0).ToString(cul);
						// The start of the removal is length - rear - extension length - 1. For
						// "report_v2.txt" (length 13, extension 3) with a tail value of 2, the
						// start is 13-2-3-1=7 and the removal drops "v2", leaving "report_.txt".
						// Without a dot the index is -1, so the start becomes length - rear, and
						// "README" with 2 becomes "READ". A count that reaches past the start of
						// the name gives a negative start, which throws and goes to ShowError.
						_main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] = (Path.GetFileName((_main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])) == null ? "" : Path.GetFileName((_main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)]))).Remove((int)(Path.GetFileName((_main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])).Length - (double)_main_numrear.Value - (localVar1 == "" ? 0 : double.Parse(localVar1, cul)) - 1), (int)_main_numrear.Value);
						localVar0 = localVarTemp13 = (localVar12 + 1).ToString(cul);
					}
					_main_listbox1.Items.Clear();
					localVar4 = "0";
					for (double localVar12 = localVar4 == "" ? 0 : double.Parse(localVar4, cul), localVar13 = _main_filesnew.GetLength(0) - 1; localVar12 <= localVar13; localVar12 = localVar12 + 1)
					{
						string localVarTemp13;
						_main_listbox1.Items.Add((_main_filesnew[localVar4 == "" ? 0 : int.Parse(localVar4, cul)] == null ? "" : _main_filesnew[localVar4 == "" ? 0 : int.Parse(localVar4, cul)]));
						// Saves the tail-trimmed names as shown, so a head change made afterwards
						// trims from these names.
						_main_filescurrent[localVar4 == "" ? 0 : int.Parse(localVar4, cul)] = _main_listbox1.Items[localVar4 == "" ? 0 : int.Parse(localVar4, cul)].ToString();
						localVar4 = localVarTemp13 = (localVar12 + 1).ToString(cul);
					}
				}
				else
				{
					// Locks the head spinner while a head trim is in effect, so that only the tail
					// count can move in this state.
					_main_numhead.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
					localVar0 = "0";
					for (double localVar12 = localVar0 == "" ? 0 : double.Parse(localVar0, cul), localVar13 = _main_files.GetLength(0) - 1; localVar12 <= localVar13; localVar12 = localVar12 + 1)
					{
						string localVarTemp13;
						localVar5 = _main_stringsex.Reverse(Path.GetFileName((_main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])));
						localVar1 = localVar5.IndexOf((("." == null ? "" : ".")), 0).ToString(cul);
						_main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] = (Path.GetFileName((_main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])) == null ? "" : Path.GetFileName((_main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)]))).Remove((int)(Path.GetFileName((_main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_filescurrent[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])).Length - (double)_main_numrear.Value - (localVar1 == "" ? 0 : double.Parse(localVar1, cul)) - 1), (int)_main_numrear.Value);
						localVar0 = localVarTemp13 = (localVar12 + 1).ToString(cul);
					}
					_main_listbox1.Items.Clear();
					localVar4 = "0";
					for (double localVar12 = localVar4 == "" ? 0 : double.Parse(localVar4, cul), localVar13 = _main_filesnew.GetLength(0) - 1; localVar12 <= localVar13; localVar12 = localVar12 + 1)
					{
						string localVarTemp13;
						_main_listbox1.Items.Add((_main_filesnew[localVar4 == "" ? 0 : int.Parse(localVar4, cul)] == null ? "" : _main_filesnew[localVar4 == "" ? 0 : int.Parse(localVar4, cul)]));
						localVar4 = localVarTemp13 = (localVar12 + 1).ToString(cul);
					}
				}
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_numrear_valuechanged");
				return "";
			}
		}
		/// <summary>
		/// Renames every file to its previewed name. It stops at the first move that reports false
		/// and then moves the files already renamed back to their original paths, going backwards.
		/// All spinners and buttons stay disabled afterwards until Open runs again.
		/// </summary>
		string _main_btnapply_click()
		{
			string localVar0 = "";
			string localVar1 = "";
			string localVar2 = "";
			string localVar3 = "";
			string localVar4 = "";
			string localVar5 = "";
			string localVar6 = "";
			try
			{
				// With nothing selected there is nothing to rename, and the controls are left as
				// they are.
				if (_main_files.GetLength(0) == 0)
					return "";
				_main_btnundo.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
				_main_numhead.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
				_main_numrear.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
				_main_btnapply.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
				// The directory of the first file is used as the target for every file, which
				// relies on all the selected files sharing one folder.
				localVar1 = Path.GetDirectoryName((_main_files[0] == null ? "" : _main_files[0]));
				localVar0 = "0";
				for (double localVar7 = localVar0 == "" ? 0 : double.Parse(localVar0, cul), localVar8 = _main_files.GetLength(0) - 1; localVar7 <= localVar8; localVar7 = localVar7 + 1)
				{
					string localVarTemp8;
					// Turns the bare previewed name into a full target path in place, so after
					// this loop _main_filesnew holds full paths.
					_main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] = localVar1 + (("\\" == null ? "" : "\\")) + (_main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)]);
					localVar3 = (_main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_files[localVar0 == "" ? 0 : int.Parse(localVar0, cul)]);
					// The result of FileMove is turned into a lowercase string, so the check below
					// compares it against "false".
					localVar2 = _main_filesex.FileMove(localVar3 == null ? "" : localVar3, (_main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)] == null ? "" : _main_filesnew[localVar0 == "" ? 0 : int.Parse(localVar0, cul)])).ToString(cul).ToLower(cul);
					// The break comes before localVar0 is advanced, so after a failure localVar0
					// holds the index of the file that failed to move. With a failure at index 2,
					// indexes 1 and 0 are moved back.
					if (LCompareEqual(localVar2, "false"))
						break;
					localVar0 = localVarTemp8 = (localVar7 + 1).ToString(cul);
				}
				if (LCompareEqual(localVar2, "false"))
				{
					// The return values of the moves back are not checked. Whatever the outcome, a
					// message box follows, and then the folder is opened below.
					for (double localVar7 = double.Parse(localVar0, cul) - 1; localVar7 >= 0; localVar7 = localVar7 - 1)
						_main_filesex.FileMove(_main_filesnew[(int)localVar7], _main_files[(int)localVar7]);
					MessageBox.Show(("改名失败，请检查目录是否可写！" == null ? "" : "改名失败，请检查目录是否可写！"), ("剪刀手爱德华" == null ? "" : "剪刀手爱德华"), MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1).ToString(cul);
				}
				else
					MessageBox.Show(("改名成功，请查看！" == null ? "" : "改名成功，请查看！"), ("剪刀手爱德华" == null ? "" : "剪刀手爱德华"), MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1).ToString(cul);
				// Opens the target directory in the file explorer after either outcome, so the
				// user can inspect the result.
				Other.Shell(("explorer.exe" == null ? "" : "explorer.exe"), localVar1);
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_btnapply_click");
				return "";
			}
		}
		string _main_btnexit_click()
		{
			try
			{
				if (mainForm != null)
					mainForm.Close();
				else
					CloseProgram();
				return "";
			}
			catch (Exception __ex__)
			{
				ShowError(__ex__, "_main_btnexit_click");
				return "";
			}
		}
		/// <summary>
		/// Registers every handler under its key and then creates the form, buttons, labels,
		/// spinners, list and menus with fixed positions, colours and states. Every control is
		/// added to htControls under the same name it gets in its name field, and that name is the
		/// prefix of its handler keys.
		/// </summary>
		void initialize()
		{
			htSubs.Add("__main_btnexit_click", new del0(_main_btnexit_click));
			htSubs.Add("__main_btnapply_click", new del0(_main_btnapply_click));
			htSubs.Add("__main_numrear_valuechanged", new del0(_main_numrear_valuechanged));
			htSubs.Add("__main_btnundo_click", new del0(_main_btnundo_click));
			htSubs.Add("__main_numhead_valuechanged", new del0(_main_numhead_valuechanged));
			htSubs.Add("__main_menuabout_click", new del0(_main_menuabout_click));
			htSubs.Add("__main_menuexit_click", new del0(_main_menuexit_click));
			htSubs.Add("__main_menuopen_click", new del0(_main_menuopen_click));
			htSubs.Add("__main_app_start", new del0(_main_app_start));
			// Sets the screen size fields for this layout, replacing the defaults given in their
			// declarations.
			screenX = 800;
			screenY = 548;
			_main_form1 = new CEnhancedForm(this);
			_main_form1.name = "__main_form1";
			_main_form1.Text = (("剪刀手爱德华-长文件名批量修剪" == null ? "" : "剪刀手爱德华-长文件名批量修剪"));
			_main_form1.BackColor = Color.FromArgb(-2302756);
			// Fills the form's own graphics surface with its background colour once the colour is
			// set.
			_main_form1.graphics.FillRectangle(new SolidBrush(_main_form1.BackColor), 0, 0, _main_form1.Width, _main_form1.Height);
			_main_form1.AddEvents();
			htControls.Add("__main_form1", _main_form1);
			_main_btnexit = new CEnhancedButton(this);
			_main_btnexit.name = "__main_btnexit";
			_main_btnexit.Left = 635;
			_main_btnexit.Top = 515;
			_main_btnexit.Width = 75;
			_main_btnexit.Height = 23;
			_main_btnexit.Text = (("退出" == null ? "" : "退出"));
			_main_btnexit.BackColor = Color.FromArgb(-2830136);
			_main_btnexit.ForeColor = Color.FromArgb(-16777216);
			_main_btnexit.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_btnexit.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_btnexit.Font = new Font(_main_btnexit.Font.Name, (float)(9 == null ? 0 : double.Parse("9" == null ? "0" : "9")), _main_btnexit.Font.Style);
			_main_btnexit.AddEvents();
			_main_form1.Controls.Add(_main_btnexit);
			htControls.Add("__main_btnexit", _main_btnexit);
			_main_btnapply = new CEnhancedButton(this);
			_main_btnapply.name = "__main_btnapply";
			_main_btnapply.Left = 555;
			_main_btnapply.Top = 515;
			_main_btnapply.Width = 75;
			_main_btnapply.Height = 23;
			_main_btnapply.Text = (("应用" == null ? "" : "应用"));
			_main_btnapply.BackColor = Color.FromArgb(-2830136);
			_main_btnapply.ForeColor = Color.FromArgb(-16777216);
			_main_btnapply.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_btnapply.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_btnapply.Font = new Font(_main_btnapply.Font.Name, (float)(9 == null ? 0 : double.Parse("9" == null ? "0" : "9")), _main_btnapply.Font.Style);
			_main_btnapply.AddEvents();
			_main_form1.Controls.Add(_main_btnapply);
			htControls.Add("__main_btnapply", _main_btnapply);
			_main_btnundo = new CEnhancedButton(this);
			_main_btnundo.name = "__main_btnundo";
			_main_btnundo.Left = 475;
			_main_btnundo.Top = 515;
			_main_btnundo.Width = 75;
			_main_btnundo.Height = 23;
			_main_btnundo.Text = (("还原" == null ? "" : "还原"));
			_main_btnundo.BackColor = Color.FromArgb(-2830136);
			_main_btnundo.ForeColor = Color.FromArgb(-16777216);
			_main_btnundo.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_btnundo.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_btnundo.Font = new Font(_main_btnundo.Font.Name, (float)(9 == null ? 0 : double.Parse("9" == null ? "0" : "9")), _main_btnundo.Font.Style);
			_main_btnundo.AddEvents();
			_main_form1.Controls.Add(_main_btnundo);
			htControls.Add("__main_btnundo", _main_btnundo);
			_main_label7 = new CEnhancedLabel(this);
			_main_label7.name = "__main_label7";
			_main_label7.Left = 275;
			_main_label7.Top = 520;
			_main_label7.Width = 20;
			_main_label7.Height = 20;
			_main_label7.Text = (("位" == null ? "" : "位"));
			_main_label7.BackColor = Color.FromArgb(-2302756);
			_main_label7.ForeColor = Color.FromArgb(-16777216);
			_main_label7.MyEnabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_label7.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_label7.Transparent = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_label7.Font = new Font(_main_label7.Font.Name, (float)(9 == null ? 0 : double.Parse("9" == null ? "0" : "9")), _main_label7.Font.Style);
			_main_form1.Controls.Add(_main_label7);
			htControls.Add("__main_label7", _main_label7);
			_main_label5 = new CEnhancedLabel(this);
			_main_label5.name = "__main_label5";
			_main_label5.Left = 125;
			_main_label5.Top = 520;
			_main_label5.Width = 30;
			_main_label5.Height = 20;
			_main_label5.Text = (("位" == null ? "" : "位"));
			_main_label5.BackColor = Color.FromArgb(-2302756);
			_main_label5.ForeColor = Color.FromArgb(-16777216);
			_main_label5.MyEnabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_label5.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_label5.Transparent = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_label5.Font = new Font(_main_label5.Font.Name, (float)(9 == null ? 0 : double.Parse("9" == null ? "0" : "9")), _main_label5.Font.Style);
			_main_form1.Controls.Add(_main_label5);
			htControls.Add("__main_label5", _main_label5);
			_main_label2 = new CEnhancedLabel(this);
			_main_label2.name = "__main_label2";
			_main_label2.Left = 155;
			_main_label2.Top = 520;
			_main_label2.Width = 60;
			_main_label2.Height = 20;
			_main_label2.Text = (("尾部消除" == null ? "" : "尾部消除"));
			_main_label2.BackColor = Color.FromArgb(-2302756);
			_main_label2.ForeColor = Color.FromArgb(-16777216);
			_main_label2.MyEnabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_label2.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_label2.Transparent = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_label2.Font = new Font(_main_label2.Font.Name, (float)(9 == null ? 0 : double.Parse("9" == null ? "0" : "9")), _main_label2.Font.Style);
			_main_form1.Controls.Add(_main_label2);
			htControls.Add("__main_label2", _main_label2);
			_main_label1 = new CEnhancedLabel(this);
			_main_label1.name = "__main_label1";
			_main_label1.Left = 5;
			_main_label1.Top = 520;
			_main_label1.Width = 60;
			_main_label1.Height = 25;
			_main_label1.Text = (("前部消除" == null ? "" : "前部消除"));
			_main_label1.BackColor = Color.FromArgb(-2302756);
			_main_label1.ForeColor = Color.FromArgb(-16777216);
			_main_label1.MyEnabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_label1.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_label1.Transparent = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_label1.Font = new Font(_main_label1.Font.Name, (float)(9 == null ? 0 : double.Parse("9" == null ? "0" : "9")), _main_label1.Font.Style);
			_main_form1.Controls.Add(_main_label1);
			htControls.Add("__main_label1", _main_label1);
			_main_numrear = new CEnhancedNumUpDown(this);
			_main_numrear.name = "__main_numrear";
			_main_numrear.Left = 215;
			_main_numrear.Top = 515;
			_main_numrear.Width = 60;
			// A maximum of 100 caps how many characters a single trim can remove; larger values
			// would still throw on shorter names.
			_main_numrear.Maximum = 100;
			_main_numrear.Value = 0;
			_main_numrear.BackColor = Color.FromArgb(-1);
			// Both spinners start disabled and become usable only after Open, so no trim can run
			// against the empty arrays from _globals.
			_main_numrear.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_numrear.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_numrear.AddEvents();
			_main_form1.Controls.Add(_main_numrear);
			htControls.Add("__main_numrear", _main_numrear);
			_main_numhead = new CEnhancedNumUpDown(this);
			_main_numhead.name = "__main_numhead";
			_main_numhead.Left = 65;
			_main_numhead.Top = 515;
			_main_numhead.Width = 60;
			_main_numhead.Maximum = 100;
			_main_numhead.Value = 0;
			_main_numhead.BackColor = Color.FromArgb(-1);
			_main_numhead.Enabled = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_numhead.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_numhead.AddEvents();
			_main_form1.Controls.Add(_main_numhead);
			htControls.Add("__main_numhead", _main_numhead);
			_main_listbox1 = new CEnhancedListBox(this);
			_main_listbox1.name = "__main_listbox1";
			_main_listbox1.Left = 5;
			_main_listbox1.Top = 5;
			_main_listbox1.Width = 790;
			_main_listbox1.Height = 500;
			_main_listbox1.Text = (("" == null ? "" : ""));
			_main_listbox1.BackColor = Color.FromArgb(-1);
			_main_listbox1.ForeColor = Color.FromArgb(-16777216);
			_main_listbox1.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_listbox1.Visible = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_listbox1.Font = new Font(_main_listbox1.Font.Name, (float)(9 == null ? 0 : double.Parse("9" == null ? "0" : "9")), _main_listbox1.Font.Style);
			_main_form1.Controls.Add(_main_listbox1);
			htControls.Add("__main_listbox1", _main_listbox1);
			_main_listbox1.AddEvents();
			// The menu that holds Open and Exit is attached to the form, and its two items are
			// attached to it by name through AddToObject.
			_main_menu1 = new CEnhancedMenu(this);
			_main_menu1.name = "__main_menu1";
			_main_menu1.Text = (("文件" == null ? "" : "文件"));
			_main_menu1.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_menu1.Checked = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_menu1.AddToObject("__main_form1");
			_main_menu1.AddEvents();
			htControls.Add("__main_menu1", _main_menu1);
			_main_menuopen = new CEnhancedMenu(this);
			_main_menuopen.name = "__main_menuopen";
			_main_menuopen.Text = (("打开" == null ? "" : "打开"));
			_main_menuopen.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_menuopen.Checked = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_menuopen.AddToObject("__main_menu1");
			_main_menuopen.AddEvents();
			htControls.Add("__main_menuopen", _main_menuopen);
			_main_menuexit = new CEnhancedMenu(this);
			_main_menuexit.name = "__main_menuexit";
			_main_menuexit.Text = (("退出" == null ? "" : "退出"));
			_main_menuexit.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_menuexit.Checked = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_menuexit.AddToObject("__main_menu1");
			_main_menuexit.AddEvents();
			htControls.Add("__main_menuexit", _main_menuexit);
			// About is attached directly to the form rather than under the first menu.
			_main_menuabout = new CEnhancedMenu(this);
			_main_menuabout.name = "__main_menuabout";
			_main_menuabout.Text = (("关于" == null ? "" : "关于"));
			_main_menuabout.Enabled = bool.Parse(("true" == null ? "false" : "true".ToLower(cul)));
			_main_menuabout.Checked = bool.Parse(("false" == null ? "false" : "false".ToLower(cul)));
			_main_menuabout.AddToObject("__main_form1");
			_main_menuabout.AddEvents();
			htControls.Add("__main_menuabout", _main_menuabout);
		}
		#endregion
		#region Variables
			/// <summary>
			/// The controls are created in initialize. The dialog and the string and file helpers
			/// are created in _main_app_start, which runs after it.
			/// </summary>
			CEnhancedForm _main_form1;
			CEnhancedButton _main_btnexit;
			CEnhancedButton _main_btnapply;
			CEnhancedButton _main_btnundo;
			CEnhancedLabel _main_label7;
			CEnhancedLabel _main_label5;
			CEnhancedLabel _main_label2;
			CEnhancedLabel _main_label1;
			CEnhancedNumUpDown _main_numrear;
			CEnhancedNumUpDown _main_numhead;
			CEnhancedListBox _main_listbox1;
			CEnhancedMenu _main_menu1;
			CEnhancedMenu _main_menuopen;
			CEnhancedMenu _main_menuexit;
			CEnhancedMenu _main_menuabout;
			DesktopOnly.OpenDialogEx _main_odex;
			StringsEx.StringsEx _main_stringsex;
			FilesEx.FilesEx _main_filesex;
		#endregion
	}
}
