/*
 * Drives the built program through its window as a user would. Run starts the b4p constructor on a
 * new STA thread and uses timers in that thread's message loop to run each test's job on the UI
 * thread. Helpers click menus and buttons, set the numeric boxes and answer modal dialogs. Open
 * and Apply make real files and a fake explorer.exe in a temporary folder for each test. Tests run
 * one at a time because they share program, PATH and Application.OpenForms.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Dbasic;
using Xunit;
using Timer = System.Windows.Forms.Timer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so each test gets its own random folder, created here
/// and deleted with its contents in Dispose.
/// </summary>
public class JobTests : IDisposable
{
	string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	b4p program;

	public JobTests()
	{
		Directory.CreateDirectory(folder);
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	// Creates the program as Main does and, once its window is up, runs job in its message loop;
	// closes the window if the job left it open and returns when the constructor has returned.
	// A dialog that the job does not answer within 10 s fails the test and is closed.
	void Run(Action job)
	{
		Exception failure = null;
		Thread thread = new Thread(() =>
		{
			// These timers tick in the message loop that the constructor below runs. So start
			// waits 200 ms for the window, then runs job on the UI thread, and guard checks every
			// 10 s while job runs.
			Timer start = new Timer { Interval = 200 };
			Timer guard = new Timer { Interval = 10000 };
			guard.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != program.mainForm).ToArray())
				{
					failure = new Exception("a dialog was left open: " + dialog.Text);
					dialog.Close();
				}
			};
			start.Tick += delegate
			{
				start.Stop();
				guard.Start();
				// The constructor has not returned yet, so the instance is read from the thread's
				// named data slot "b4p".
				program = (b4p)Thread.GetData(Thread.GetNamedDataSlot("b4p"));
				try
				{
					job();
				}
				catch (Exception ex)
				{
					// A dialog that guard closed stays the reported failure, because the job may
					// then throw only because its dialog was closed.
					failure = failure ?? ex;
				}
				guard.Stop();
				// Closing the main window ends the message loop, so the constructor returns and
				// the thread ends.
				if (!program.mainForm.IsDisposed)
					program.mainForm.Close();
			};
			start.Start();
			new b4p(new string[0]);
		});
		thread.IsBackground = true;
		// WinForms dialogs need an STA thread. As a background thread, it cannot keep the test
		// process alive if the program hangs.
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		Assert.True(thread.Join(60000), "the program did not end");
		// Rethrows on the test thread with the original stack trace.
		if (failure != null)
			ExceptionDispatchInfo.Capture(failure).Throw();
	}

	// Does what opens a modal dialog, and answers it as a user would: types fileName, if any, and presses button.
	// Returns the dialog's title and, for a message box, "|" and its message (Mono's MessageBoxForm keeps it in msgbox_text).
	string Dialog(Action open, string button, string fileName = null)
	{
		string said = null;
		// open blocks in the dialog's nested modal loop, which still dispatches this timer's
		// ticks. So the timer finds the dialog within about 100 ms and answers it from inside that
		// loop.
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += delegate
		{
			Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != program.mainForm);
			if (dialog == null)
				return;
			timer.Stop();
			FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			said = dialog.Text + (message == null ? "" : "|" + message.GetValue(dialog));
			foreach (Control c in dialog.Controls)
				if (fileName != null && c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
					c.Text = fileName;
			// The button is matched by its exact text, e.g. "Open" or "Yes"; First throws if no
			// button has that text.
			dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
		};
		timer.Start();
		open();
		// Also stopped here for the case where open shows no dialog, in which case said stays
		// null.
		timer.Stop();
		return said;
	}

	T Control<T>(string name)
	{
		return (T)program.htControls["__main_" + name];
	}

	string[] List()
	{
		return Control<ListBox>("listbox1").Items.Cast<object>().Select(i => i.ToString()).ToArray();
	}

	// 文件 → 打开, choosing these files, made in the test's folder.
	string Open(params string[] names)
	{
		foreach (string name in names)
			File.WriteAllText(Path.Combine(folder, name), name);
		// Several names are typed as quoted full paths joined by spaces, e.g. "/tmp/x/a.txt"
		// "/tmp/x/b.txt", so names that contain spaces stay whole.
		return Dialog(Control<MenuItem>("menuopen").PerformClick, "Open", string.Join(" ", names.Select(n => "\"" + Path.Combine(folder, n) + "\"")));
	}

	void AssertBoxes(bool enabled, bool undoAndApply)
	{
		Assert.Equal(new[] { enabled, enabled }, new[] { Control<NumericUpDown>("numhead").Enabled, Control<NumericUpDown>("numrear").Enabled });
		Assert.Equal(new[] { undoAndApply, undoAndApply }, new[] { Control<Button>("btnundo").Enabled, Control<Button>("btnapply").Enabled });
	}

	[Fact]
	public void StartOpensTheMainWindowWithItsControlsInside()
	{
		Run(() =>
		{
			Form form = program.mainForm;
			Assert.Equal("剪刀手爱德华-长文件名批量修剪", form.Text);
			Assert.Equal(new Size(800, 548), form.ClientSize);
			foreach (Control c in form.Controls)
				Assert.True(form.ClientRectangle.Contains(c.Bounds), c.Text + " lies outside the window");
			Assert.Empty(List());
			AssertBoxes(false, false);
			Assert.Equal("退出", Control<Button>("btnexit").Text);
			Assert.True(Control<Button>("btnexit").Enabled);
			Assert.Equal(new[] { "文件", "关于" }, form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
			Assert.Equal(new[] { "打开", "退出" }, form.Menu.MenuItems[0].MenuItems.Cast<MenuItem>().Select(m => m.Text));
		});
		Assert.True(program.mainForm.IsDisposed);
	}

	[Fact]
	public void OpenListsTheChosenNamesAndCancelLeavesTheListEmpty()
	{
		Run(() =>
		{
			Assert.Equal("选择文件", Open("first file.txt", "second file.txt"));
			Assert.Equal(new[] { "first file.txt", "second file.txt" }, List());
			// After opening, both cut counts are 0 and the boxes are enabled, but undo and apply
			// stay off until a cut is made.
			Assert.Equal(new[] { 0m, 0m }, new[] { Control<NumericUpDown>("numhead").Value, Control<NumericUpDown>("numrear").Value });
			AssertBoxes(true, false);
			Dialog(Control<MenuItem>("menuopen").PerformClick, "Cancel");
			Assert.Empty(List());
		});
	}

	[Fact]
	public void HeadCutsTheFirstCharacters()
	{
		Run(() =>
		{
			Open("2024_report.txt", "2023_notes.doc");
			Control<NumericUpDown>("numhead").Value = 5;
			Assert.Equal(new[] { "report.txt", "notes.doc" }, List());
			AssertBoxes(true, true);
		});
	}

	[Fact]
	public void RearCutsBeforeTheExtensionOrAtTheEnd()
	{
		Run(() =>
		{
			Open("report_final.txt", "notes_final");
			Control<NumericUpDown>("numrear").Value = 6;
			// A rear of 6 drops "_final" before ".txt". "notes_final" has no extension, so its
			// last 6 characters go.
			Assert.Equal(new[] { "report.txt", "notes" }, List());
			AssertBoxes(true, true);
		});
	}

	[Fact]
	public void TheSecondTrimCutsTheNamesAsTheyStandInEitherOrder()
	{
		Run(() =>
		{
			Open("ab_report_cd.txt", "xy_notes_zw.doc");
			NumericUpDown head = Control<NumericUpDown>("numhead");
			NumericUpDown rear = Control<NumericUpDown>("numrear");
			// A rear of 3 turns "ab_report_cd.txt" into "ab_report.txt", and a head of 3 then
			// gives "report.txt". The box that was set first is expected to end up disabled.
			rear.Value = 3;
			head.Value = 3;
			Assert.Equal(new[] { "report.txt", "notes.doc" }, List());
			Assert.False(rear.Enabled);
			Control<Button>("btnundo").PerformClick();
			head.Value = 3;
			rear.Value = 3;
			Assert.Equal(new[] { "report.txt", "notes.doc" }, List());
			Assert.False(head.Enabled);
		});
	}

	[Fact]
	public void UndoShowsTheNamesAsOpened()
	{
		Run(() =>
		{
			Open("ab_report.txt", "cd_notes.doc");
			Control<NumericUpDown>("numhead").Value = 3;
			Control<NumericUpDown>("numrear").Value = 1;
			Control<Button>("btnundo").PerformClick();
			Assert.Equal(new[] { "ab_report.txt", "cd_notes.doc" }, List());
			Assert.Equal(new[] { 0m, 0m }, new[] { Control<NumericUpDown>("numhead").Value, Control<NumericUpDown>("numrear").Value });
			Assert.True(Control<NumericUpDown>("numhead").Enabled && Control<NumericUpDown>("numrear").Enabled);
		});
	}

	// 应用 with an explorer.exe of the test's own on PATH, which writes down the folder that it is asked to show.
	string Apply()
	{
		string bin = Path.Combine(folder, "bin");
		Directory.CreateDirectory(bin);
		// The script writes its first argument to a file named shown beside itself. chmod makes it
		// runnable, which needs a Unix-like system.
		File.WriteAllText(Path.Combine(bin, "explorer.exe"), "#!/bin/sh\necho \"$1\" > \"$(dirname \"$0\")/shown\"\n");
		System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(bin, "explorer.exe") + "\"").WaitForExit();
		string path = Environment.GetEnvironmentVariable("PATH");
		// With bin first on PATH, this script is the explorer.exe that is found. The finally block
		// restores PATH even when the dialog fails.
		Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
		try
		{
			return Dialog(Control<Button>("btnapply").PerformClick, "OK");
		}
		finally
		{
			Environment.SetEnvironmentVariable("PATH", path);
		}
	}

	string Shown()
	{
		string shown = Path.Combine(folder, "bin", "shown");
		// The script runs apart from the program, so this waits up to 50 × 100 ms = 5 s for its
		// file. Trim drops the newline that echo adds.
		for (int i = 0; i < 50 && !File.Exists(shown); i++)
			Thread.Sleep(100);
		return File.ReadAllText(shown).Trim();
	}

	[Fact]
	public void ApplyRenamesTheFilesAndShowsTheFolder()
	{
		Run(() =>
		{
			Open("ab_report.txt", "cd_notes.doc");
			Control<NumericUpDown>("numhead").Value = 3;
			Assert.Equal("剪刀手爱德华|改名成功，请查看！", Apply());
		});
		// GetFiles lists only files, so the bin folder is not counted.
		Assert.Equal(new[] { "notes.doc", "report.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
		Assert.Equal(folder, Shown());
	}

	[Fact]
	public void ApplyStopsAtTheFirstFileThatCannotBeRenamedAndPutsBackTheOthers()
	{
		// Because 2.txt already exists, renaming x_2.txt to it fails. The test expects x_1.txt,
		// already renamed by then, to be put back and 2.txt to be left unchanged.
		File.WriteAllText(Path.Combine(folder, "2.txt"), "there already");
		Run(() =>
		{
			Open("x_1.txt", "x_2.txt", "x_3.txt");
			Control<NumericUpDown>("numhead").Value = 2;
			Assert.Equal("剪刀手爱德华|改名失败，请检查目录是否可写！", Apply());
		});
		Assert.Equal(new[] { "2.txt", "x_1.txt", "x_2.txt", "x_3.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
		Assert.Equal("there already", File.ReadAllText(Path.Combine(folder, "2.txt")));
	}

	[Fact]
	public void AboutShowsTheProgramAndItsAuthor()
	{
		Run(() =>
		{
			Assert.Equal("longnamekiller 1.0|剪刀手爱德华 1.0 作者：trimmer.author@mail.example", Dialog(Control<MenuItem>("menuabout").PerformClick, "OK"));
		});
	}

	[Fact]
	public void ExitFromTheMenuAndTheButtonEndsTheProgram()
	{
		Run(() =>
		{
			Control<MenuItem>("menuexit").PerformClick();
			Assert.True(program.mainForm.IsDisposed);
		});
		Run(() =>
		{
			Control<Button>("btnexit").PerformClick();
			Assert.True(program.mainForm.IsDisposed);
		});
	}

	[Fact]
	public void AFailingSubAsksWhetherToContinue()
	{
		Run(() =>
		{
			Open("short.txt", "other.txt");
			NumericUpDown head = Control<NumericUpDown>("numhead");
			// A head of 30 is longer than "short.txt", which has 9 characters, so the sub fails.
			// Answering Yes keeps the names and the window.
			string said = Dialog(() => head.Value = 30, "Yes");
			Assert.StartsWith("Basic4ppc|An error occurred on sub _main_numhead_valuechanged.", said);
			Assert.EndsWith("Continue?", said);
			Assert.Equal(new[] { "short.txt", "other.txt" }, List());
			Assert.False(program.mainForm.IsDisposed);
			Dialog(() => head.Value = 31, "No");
			Assert.True(program.mainForm.IsDisposed);
		});
	}
}
