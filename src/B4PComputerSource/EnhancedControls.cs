/*
 * Wraps WinForms forms, buttons, labels, numeric boxes, list boxes and menu items so that a b4p
 * instance can create them by name and tie their events to subs at run time. Each control keeps
 * its name and its b4p instance. Its AddEvents joins the name with an event suffix such as
 * "_click" and passes the result to the shared CEnhancedObject, which looks that sub up in
 * b4p.htSubs and attaches it through reflection. So name must be set before AddEvents is called.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
namespace Dbasic.EnhancedControls
{
	public interface IEnhancedControl
	{
		void AddRunTimeEvent(string eventName, string subName);
	}
	public interface IStream
	{
		void Close();
	}
	public class CHtControls : Hashtable
	{
	}
	public class CCompareNumbers : IComparer
	{
		public int Compare(object x, object y)
		{
			// Orders values by number, not by text: each value is turned into a string and parsed
			// as a double with b4p.cul, so "10" sorts after "9". Text that is not a number makes
			// double.Parse throw FormatException.
			return double.Parse(x.ToString(), b4p.cul).CompareTo(double.Parse(y.ToString(), b4p.cul));
		}
	}
	public class CEnhancedObject
	{
		public Hashtable htShemotAzamim = new Hashtable();
		b4p b4p;
		public CEnhancedObject(b4p b4p)
		{
			this.b4p = b4p;
		}
		public void AddRunTimeEvent(object o, string name, string eventName, string subName)
		{
			// A missing key gives null from the Hashtable, so an event whose sub does not exist
			// gets no handler.
			b4p.del0 sub = (b4p.del0)b4p.htSubs[subName];
			if (sub == null)
				return;
			EventHandler handler = delegate { sub(); };
			EventInfo ei = o.GetType().GetEvent(eventName);
			// eventName must be a public event of o's type. Rebinding the wrapper's method to the
			// event's own delegate type lets one wrapper serve events such as Closing, whose
			// argument type derives from EventArgs.
			ei.AddEventHandler(o, Delegate.CreateDelegate(ei.EventHandlerType, handler.Target, handler.Method));
		}
	}
	public class Other
	{
		public Other(b4p b4p)
		{
		}
		public void Shell(string file, string arguments)
		{
			// Starts the process and returns at once, without waiting for it to end.
			System.Diagnostics.Process.Start(file, arguments);
		}
	}
	public class CEnhancedForm : Form
	{
		public string name;
		public Graphics graphics;
		b4p b4p;
		public CEnhancedForm(b4p b4p)
		{
			this.b4p = b4p;
			// Drawing through graphics goes into a bitmap the size of the program's screen, and
			// that bitmap is the form's background.
			BackgroundImage = new Bitmap(b4p.screenX, b4p.screenY);
			graphics = Graphics.FromImage(BackgroundImage);
		}
		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "Closing", name + "_close");
		}
		public void show()
		{
			ClientSize = new Size(b4p.screenX, b4p.screenY);
			// The first form shown is only recorded as mainForm and shownForm and is not made
			// visible here; every later form is shown modelessly.
			if (b4p.mainForm == null)
			{
				b4p.mainForm = this;
				b4p.shownForm = this;
			}
			else
				Show();
		}
	}
	public class CEnhancedButton : Button
	{
		public string name;
		b4p b4p;
		public CEnhancedButton(b4p b4p)
		{
			this.b4p = b4p;
		}
		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "Click", name + "_click");
		}
	}
	public class CEnhancedLabel : Label
	{
		public string name;
		b4p b4p;
		public CEnhancedLabel(b4p b4p)
		{
			this.b4p = b4p;
		}
		public bool MyEnabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}
		public bool Transparent
		{
			// True only when the back colour is exactly Color.Transparent. Setting false resets
			// the colour only if it is transparent, so a colour set earlier is kept.
			get { return BackColor == Color.Transparent; }
			set
			{
				if (value)
					BackColor = Color.Transparent;
				else if (Transparent)
					ResetBackColor();
			}
		}
	}
	public class CEnhancedNumUpDown : NumericUpDown
	{
		public string name;
		b4p b4p;
		public CEnhancedNumUpDown(b4p b4p)
		{
			this.b4p = b4p;
		}
		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "ValueChanged", name + "_valuechanged");
		}
	}
	public class CEnhancedListBox : ListBox
	{
		public string name;
		b4p b4p;
		public CEnhancedListBox(b4p b4p)
		{
			this.b4p = b4p;
		}
		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "SelectedIndexChanged", name + "_selectionchanged");
		}
	}
	public class CEnhancedMenu : MenuItem
	{
		public string name;
		b4p b4p;
		public CEnhancedMenu(b4p b4p)
		{
			this.b4p = b4p;
		}
		public void AddToObject(string parentName)
		{
			// parentName must be a key of b4p.htControls that holds a Form or a Menu. A form gets
			// a MainMenu with its first item; any other value makes the cast throw.
			object parent = b4p.htControls[parentName];
			if (parent is Form)
			{
				if (((Form)parent).Menu == null)
					((Form)parent).Menu = new MainMenu();
				((Form)parent).Menu.MenuItems.Add(this);
			}
			else
				((Menu)parent).MenuItems.Add(this);
		}
		public void AddEvents()
		{
			b4p.CEnhancedObject.AddRunTimeEvent(this, name, "Click", name + "_click");
		}
	}
}
