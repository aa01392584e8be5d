/*
 * Checks the high-score table kept in the score file beside the program: entry through the name
 * dialog, ordering and the five-row limit, recovery from the backup file, and reset.
 */
using System;
using System.IO;
using Selvivex.PocketSimon;
using Xunit;

public class HighScoreTests
{
	/// <summary>
	/// One right tap, then a wrong one, ends the game with a score of 1.
	/// </summary>
	private static readonly Action<Player> ScoreOneThenMiss = p =>
	{
		if(p.Score == 0)
			p.Tap(p.Expected);
		else
			p.TapWrong();
	};

	/// <summary>
	/// Each row is named P plus its score, so Table output shows which written rows survived.
	/// </summary>
	private static void WriteTable(string path, params int[] scores)
	{
		string xml = "<HighScores xmlns=\"http://www.selvivex.com/PocketSimon\">";
		foreach(int score in scores)
			xml += "<HighScore Name=\"P" + score + "\" Score=\"" + score + "\" />";
		File.WriteAllText(path, xml + "</HighScores>");
	}

	[Fact]
	public void ANameEnteredForATopScoreIsSavedBesideTheProgramAndKeptAfterARestart()
	{
		using(Player player = new Player())
		{
			// The spaces around the name are not kept: the restarted table reads Bob.
			player.Name = "  Bob  ";
			player.Turn = ScoreOneThenMiss;
			player.PlayGame();

			Assert.Equal(new[] { "New High Score!" }, player.Dialogs);
			Assert.True(File.Exists(Player.ScoreFile));
		}
		using(Player restarted = new Player(false))
		{
			Assert.Equal("Bob 1;", Player.Table(restarted.Scores));
		}
	}

	[Fact]
	public void ABlankNameFallsBackToAnonymous()
	{
		using(Player player = new Player())
		{
			player.Name = "   ";
			player.Turn = ScoreOneThenMiss;
			player.PlayGame();

			Assert.Equal("Anonymous 1;", Player.Table(player.Scores));
		}
	}

	[Fact]
	public void TheTableKeepsTheFiveBestHighestFirst()
	{
		File.Delete(Player.BackupFile);
		// Of seven scores the five best remain, 9, 8, 7, 5, 3, and the lowest of them, 3, is
		// LowHighScore.
		WriteTable(Player.ScoreFile, 3, 9, 1, 7, 5, 8, 2);
		HighScoreControl control = new HighScoreControl();
		Assert.Equal("P9 9;P8 8;P7 7;P5 5;P3 3;", Player.Table(control));
		Assert.Equal(3, control.LowHighScore);

		control.AddNewHighScore("Low", 3);
		// Adding 6 pushes 3 out; a fresh control reads the file, so the change was saved.
		control.AddNewHighScore("New", 6);
		Assert.Equal("P9 9;P8 8;P7 7;New 6;P5 5;", Player.Table(new HighScoreControl()));
	}

	[Fact]
	public void ADamagedTableIsRestoredFromTheBackup()
	{
		WriteTable(Player.BackupFile, 4, 2);
		File.WriteAllText(Player.ScoreFile, "<HighScores");

		Assert.Equal("P4 4;P2 2;", Player.Table(new HighScoreControl()));
		File.Delete(Player.BackupFile);
		// With the backup gone the same rows still load, so the restore rewrote the score file.
		Assert.Equal("P4 4;P2 2;", Player.Table(new HighScoreControl()));
	}

	[Fact]
	public void ResetHighScoresEmptiesTheTableAndSavesIt()
	{
		WriteTable(Player.ScoreFile, 4, 2);
		using(Player player = new Player(false))
		{
			player.Item("Reset High Scores").PerformClick();

			Assert.Equal("", Player.Table(player.Scores));
			Assert.Equal(0, player.Scores.HighScore);
			Assert.Equal("", Player.Table(new HighScoreControl()));
		}
	}
}
