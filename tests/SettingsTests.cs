/*
 * Checks that the menu settings are kept in the program's registry key across restarts and that
 * the trial date stored there gates startup.
 */
using System;
using System.Globalization;
using Selvivex.PocketSimon;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void DisableSoundIsKeptAndSilencesThePlayer()
	{
		// Removing the value starts from the default, sound on.
		Player.Settings().DeleteValue("DisableSound", false);
		using(Player player = new Player())
		{
			Assert.False(Utility.SoundDisabled);
			player.Item("Disable Sound").PerformClick();
		}
		using(Player restarted = new Player())
		{
			Assert.True(restarted.Item("Disable Sound").Checked);
			Assert.True(Utility.SoundDisabled);
			restarted.Item("Disable Sound").PerformClick();
			Assert.False(Utility.SoundDisabled);
		}
		// Toggling off again stores 0, not a deleted value.
		Assert.Equal(0, Player.Settings().GetValue("DisableSound"));
	}

	[Fact]
	public void HideScoresIsKeptAndHidesTheTable()
	{
		Player.Settings().DeleteValue("HideScores", false);
		using(Player player = new Player())
		{
			player.Item("Hide Scores").PerformClick();
			Assert.False(player.Scores.Visible);
		}
		using(Player restarted = new Player())
		{
			Assert.True(restarted.Item("Hide Scores").Checked);
			Assert.False(restarted.Scores.Visible);
			restarted.Item("Hide Scores").PerformClick();
			Assert.True(restarted.Scores.Visible);
		}
		Assert.Equal(0, Player.Settings().GetValue("HideScores"));
	}

	[Fact]
	public void TheFirstStartBeginsTheSevenDayTrialAndAStartAfterItRefuses()
	{
		// The current trial value is saved and put back in finally, so the test leaves the
		// machine's trial as it was.
		object trial = Player.Settings().GetValue("TrialInfo");
		try
		{
			Player.Settings().DeleteValue("TrialInfo", false);
			using(Player player = new Player())
			{
				DateTime end = DateTime.Parse((string)Player.Settings().GetValue("TrialInfo"), CultureInfo.InvariantCulture);
				// The first start writes an end date seven days ahead, checked to within a minute.
				Assert.True(Math.Abs((end - DateTime.Now.AddDays(7)).TotalMinutes) < 1);
				Assert.True(player.Page.Visible);
			}

			// An end date a minute in the past makes startup show the Pocket Simon box and close
			// the page.
			Player.Settings().SetValue("TrialInfo", DateTime.Now.AddMinutes(-1).ToString(CultureInfo.InvariantCulture));
			using(Player player = new Player())
			{
				player.Wait(200);
				Assert.Equal(new[] { "Pocket Simon" }, player.Dialogs);
				Assert.True(player.Page.IsDisposed);
			}
		}
		finally
		{
			if(trial != null)
				Player.Settings().SetValue("TrialInfo", trial);
		}
	}
}
