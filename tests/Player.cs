/*
 * Runs the startup page inside the test process and plays it through private members read by
 * reflection. A 50 ms timer calls Tick, which answers each visible modal dialog, records its title
 * and, in the player's turn, runs Turn; since the timer fires wherever messages are pumped,
 * including inside modal dialogs, it keeps working while PlayGame is blocked. Tests share the
 * score files, the registry key and the open forms, so they run one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;
using Selvivex.PocketSimon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the real startup page as a player would: it answers each dialog that opens and, in the
/// player's turn with no dialog open, does what Turn says, with taps on the game page.
/// </summary>
internal class Player : IDisposable
{
	internal const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
	/// <summary>
	/// Folder of the program's assembly, where the score and backup files are kept.
	/// </summary>
	internal static readonly string Folder = Path.GetDirectoryName(new Uri(typeof(PocketSimon).Assembly.CodeBase).LocalPath);
	internal static readonly string ScoreFile = Path.Combine(Folder, "HighScores.dat");
	internal static readonly string BackupFile = Path.Combine(Folder, "HighScores.bak");

	internal readonly PocketSimon Page;
	internal readonly GamePage Game;
	internal readonly List<string> Dialogs = new List<string>();
	internal Action<Player> Turn = player => {};
	internal DialogResult Reply = DialogResult.OK;
	internal string Name = null;
	internal bool InputPanelShown = false;
	/// <summary>
	/// A Windows Forms timer, so Tick runs on the UI thread between messages.
	/// </summary>
	private readonly Timer _timer = new Timer();

	internal Player(bool clearScores = true)
	{
		// Deleting both files gives an empty table; pass false to keep a table written before the
		// start.
		if(clearScores)
		{
			File.Delete(ScoreFile);
			File.Delete(BackupFile);
		}
		// The timer starts before the page is built so a dialog opened during startup is answered
		// as well.
		_timer.Interval = 50;
		_timer.Tick += delegate { Tick(); };
		_timer.Enabled = true;
		Page = new PocketSimon();
		Game = Get<GamePage>(Page, "_gamePage");
		Page.Show();
	}

	internal static T Get<T>(object target, string field)
	{
		// GetField returns null for a missing name, so a renamed field fails here with
		// NullReferenceException.
		return (T)target.GetType().GetField(field, Private).GetValue(target);
	}

	internal static void Raise(Control control, string method, EventArgs e)
	{
		control.GetType().GetMethod(method, Private).Invoke(control, new object[] { e });
	}

	internal static RegistryKey Settings()
	{
		return Registry.CurrentUser.CreateSubKey("SOFTWARE\\Selvivex\\PocketSimon");
	}

	/// <summary>The table as "name score" rows, highest first.</summary>
	internal static string Table(HighScoreControl control)
	{
		string rows = "";
		foreach(HighScoreArrayEntry entry in Get<ArrayList>(control, "_highScoreArray"))
			rows += entry.Name + " " + entry.Score + ";";
		return rows;
	}

	internal MenuItem Item(string text)
	{
		// Searches the top items and one level below them; null if no text matches.
		foreach(MenuItem top in Page.Menu.MenuItems)
		{
			if(top.Text == text)
				return top;
			foreach(MenuItem item in top.MenuItems)
				if(item.Text == text)
					return item;
		}
		return null;
	}

	internal HighScoreControl Scores
	{
		get { return Get<HighScoreControl>(Page, "_highScoreControl"); }
	}

	internal int Score
	{
		get { return Get<NumberControl>(Game, "_scoreControl").Number; }
	}

	/// <summary>Clicks the item from the message loop, where a tap on the menu arrives.</summary>
	internal void Click(string text)
	{
		// Returns at once, so Turn finishes before the click runs.
		Page.BeginInvoke(new MethodInvoker(Item(text).PerformClick));
	}

	/// <summary>Starts a game and returns once it is over.</summary>
	internal void PlayGame()
	{
		Item("New Game").PerformClick();
	}

	internal void Tap(ImageCollection.Image button)
	{
		// Blue is at (58, 75), Red at (180, 75), Yellow at (58, 220) and Green at (180, 220).
		int x = (button == ImageCollection.Image.Blue || button == ImageCollection.Image.Yellow) ? 58 : 180;
		int y = (button == ImageCollection.Image.Blue || button == ImageCollection.Image.Red) ? 75 : 220;
		Raise(Game, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
	}

	internal void TapWrong()
	{
		// Taps Green when Red is expected, else Red, so the tap never matches.
		Tap(Expected == ImageCollection.Image.Red ? ImageCollection.Image.Green : ImageCollection.Image.Red);
	}

	internal ImageCollection.Image Expected
	{
		get { return (ImageCollection.Image)Get<ArrayList>(Game, "_sequence")[Get<int>(Game, "_sequenceNum")]; }
	}

	private void Tick()
	{
		bool dialogOpen = false;
		// Loops over a copy, since forms can close or open while dialogs are answered.
		foreach(Form form in new ArrayList(Application.OpenForms))
		{
			if(!form.Modal || !form.Visible)
				continue;
			dialogOpen = true;
			Dialogs.Add(form.Text);
			if(form is NameDialog)
			{
				// Records whether the dialog asked for the soft keyboard, then presses Return to
				// accept the name.
				InputPanelShown = Get<InputPanel>(form, "_inputPanel").Enabled;
				TextBox nameBox = Get<TextBox>(form, "_nameTextBox");
				if(Name != null)
					nameBox.Text = Name;
				Raise(nameBox, "OnKeyDown", new KeyEventArgs(Keys.Return));
			}
			else
			{
				// Setting DialogResult on a modal form closes it with that answer.
				form.DialogResult = Reply;
			}
		}
		if(!dialogOpen && Get<bool>(Game, "_playersTurn"))
			Turn(this);
	}

	/// <summary>Pumps the window's messages for the given time.</summary>
	internal void Wait(int milliseconds)
	{
		DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
		while(DateTime.Now < end)
			Application.DoEvents();
	}

	public void Dispose()
	{
		_timer.Dispose();
		Page.Dispose();
	}
}
