/*
 * Drives the real game through Player: a test sets Turn, the action run in each player's turn with
 * no dialog open, plays a game and checks the dialogs answered, the score, the menu and the table,
 * which starts empty.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Selvivex.PocketSimon;
using Xunit;

public class GameTests
{
	[Fact]
	public void TheStartShowsTheTitlePageWithTheTableAndTheMenu()
	{
		using(Player player = new Player())
		{
			Assert.True(player.Page.Visible);
			Assert.Equal(new System.Drawing.Size(240, 294), player.Page.ClientSize);
			Assert.True(player.Scores.Visible);
			Assert.False(player.Game.Visible);
			foreach(string item in new[] { "New Game", "Instructions", "Reset High Scores", "Disable Sound", "Hide Scores", "Exit" })
				Assert.NotNull(player.Item(item));
		}
	}

	[Fact]
	public void EachRightTapScoresAndEndGameCountsTheScore()
	{
		using(Player player = new Player())
		{
			bool ended = false;
			// Right taps raise the score to 3, then End Game is clicked once; the flag stops
			// repeat clicks in the ticks before the posted click runs.
			player.Turn = p =>
			{
				if(p.Score < 3)
					p.Tap(p.Expected);
				else if(!ended)
				{
					ended = true;
					p.Click("End Game");
				}
			};
			player.PlayGame();

			// 3 beats the empty table, so the name dialog opens; Name is null, so nothing is typed
			// and the row is saved as Anonymous.
			Assert.Equal(new[] { "New High Score!" }, player.Dialogs);
			Assert.True(player.InputPanelShown);
			Assert.Equal("Anonymous 3;", Player.Table(player.Scores));
			Assert.False(player.Game.Visible);
			Assert.Equal("New Game", player.Item("New Game").Text);
		}
	}

	[Fact]
	public void AWrongTapEndsTheGameWithTheFinalScoreBox()
	{
		using(Player player = new Player())
		{
			// The first tap is wrong, so the game ends at 0 without a name dialog.
			player.Turn = p => p.TapWrong();
			player.PlayGame();

			Assert.Equal(new[] { "Final Score" }, player.Dialogs);
			Assert.Equal(0, player.Score);
		}
	}

	[Fact]
	public void FiveSecondsWithoutATapEndTheGame()
	{
		using(Player player = new Player())
		{
			DateTime start = DateTime.Now;
			player.PlayGame();

			Assert.Equal(new[] { "Final Score" }, player.Dialogs);
			Assert.True(DateTime.Now - start > TimeSpan.FromSeconds(5));
		}
	}

	[Fact]
	public void NoTimeoutRunsWhileTheWindowIsInactive()
	{
		using(Player player = new Player())
		{
			DateTime paused = DateTime.MinValue;
			bool ended = false;
			player.Turn = p =>
			{
				if(paused == DateTime.MinValue)
				{
					paused = DateTime.Now;
					Player.Raise(p.Page, "OnDeactivate", EventArgs.Empty);
				}
				else if(!ended && DateTime.Now - paused > TimeSpan.FromSeconds(6))
				{
					ended = true;
					Player.Raise(p.Page, "OnActivated", EventArgs.Empty);
					p.Click("End Game");
				}
			};
			player.PlayGame();

			Assert.True(ended);
			Assert.Equal(new[] { "Final Score" }, player.Dialogs);
		}
	}

	[Fact]
	public void ExitEndsTheProgramWhenIdle()
	{
		using(Player player = new Player())
		{
			player.Click("Exit");
			// Wait pumps messages so the posted click runs.
			player.Wait(500);

			Assert.True(player.Page.IsDisposed);
		}
	}

	[Fact]
	public void ExitDuringAGameGoesOnOnNoAndStopsWithoutTheScoreOnYes()
	{
		using(Player player = new Player())
		{
			int step = 0;
			// No at step 0 lets the game go on, step 1 scores 1, and Yes at step 2 closes the
			// program without saving that score.
			player.Turn = p =>
			{
				if(step == 0)
				{
					p.Reply = DialogResult.No;
					p.Click("Exit");
				}
				else if(step == 1)
					p.Tap(p.Expected);
				else if(step == 2)
				{
					p.Reply = DialogResult.Yes;
					p.Click("Exit");
				}
				step++;
			};
			player.PlayGame();

			Assert.Equal(new[] { "Abandon game?", "Abandon game?" }, player.Dialogs);
			Assert.Equal(1, player.Score);
			Assert.Equal("", Player.Table(player.Scores));
			Assert.True(player.Page.IsDisposed);
		}
	}

	[Fact]
	public void InstructionsShowsTheInstructionsDialog()
	{
		using(Player player = new Player())
		{
			player.Click("Instructions");
			player.Wait(500);

			Assert.Equal(new[] { "Instructions" }, player.Dialogs);
		}
	}
}
