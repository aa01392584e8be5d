/*
 * A Windows CE Simon-style memory game. The main form shows a title image and a high-score panel,
 * and it hosts a GamePage panel that covers the form while a game runs. StartGame runs the whole
 * game on the UI thread. Each round it adds a random colour and replays the sequence with button
 * images and WAV sounds. It then pumps messages through DoEvents while OnMouseDown checks the
 * player's taps and a 500 ms timer counts down the time left. A set of flags carries state between
 * that loop, the mouse and timer handlers, and the form's menu, activation and closing events.
 * High scores are kept sorted, at most five, in an XML file beside the executable with a backup
 * copy. The sound and hide settings and the trial end are kept under the current user's registry
 * key.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Media;
using Microsoft.Win32;
using Microsoft.WindowsCE.Forms;

namespace Selvivex.PocketSimon
{
	/// <summary>
	/// Groups the program's named constants into nested classes that only serve as scopes.
	/// </summary>
	internal class Constants
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated; its members are all
		/// constants.
		/// </summary>
		private Constants() {}
		
		internal class Game
		{
			/// <summary>
			/// All game timings below are milliseconds, passed to Thread.Sleep by GamePage.
			/// </summary>
			internal const int RazzSoundLength = 700;
			internal const int ButtonPressLength = 300;
			internal const int ShortButtonPressLength = 200;
			internal const int DelayBetweenButtons = 100;
			internal const int UserClickDelay = 200;
			internal const int ShortDelayBetweenButtons = 30;
			/// <summary>
			/// Once the sequence length reaches 7, playback and the player's echoes switch to the
			/// short sounds, the 200 ms press and the 30 ms gap.
			/// </summary>
			internal const int SpeedUpSequenceLength = 7;
		}

		internal class Registration
		{
			/// <summary>
			/// Days added to the first start time to give the trial end date.
			/// </summary>
			internal const double TrialLength = 7.0;
		}

		internal class RegInfo
		{
			/// <summary>
			/// Subkey opened or created under HKEY_CURRENT_USER for every setting below.
			/// </summary>
			internal const string PocketSimonRegistryPath = "SOFTWARE\\Selvivex\\PocketSimon";
			internal const string DisableSoundRegistryValueName = "DisableSound";
			internal const string HideScoresRegistryValueName = "HideScores";
			internal const string RegistrationKeyRegistryValueName = "Key";
			/// <summary>
			/// Holds the trial end as a date string written and parsed with the invariant culture.
			/// </summary>
			internal const string ExpirationDateRegistryValueName = "TrialInfo";
		}

		internal class Xml
		{
			/// <summary>
			/// Used both when writing and when reading high-score elements, so elements in any
			/// other namespace are not found on load.
			/// </summary>
			internal const string Namespace = "http://www.selvivex.com/PocketSimon";
			internal const string HighScoreNode = "HighScore";
			internal const string HighScoresNode = "HighScores";
			internal const string NameAttr = "Name";
			internal const string ScoreAttr = "Score";
		}
	}

	/// <summary>
	/// Panel that draws the board and runs one game at a time; the main form shows it, calls
	/// StartGame, and forwards pause, resume and close requests to it.
	/// </summary>
	public class GamePage : Panel
	{
		/// <summary>
		/// Owning form, used to pump messages through DoEvents and to report the end of a game
		/// through GameOver.
		/// </summary>
		private PocketSimon _startupPage = null;
		private HighScoreControl _highScoreControl = null;
		/// <summary>
		/// Image painted by OnPaintBackground; ActivateButton swaps in a lit button image and then
		/// restores the plain board.
		/// </summary>
		private Bitmap _background = null;
		private ImageCollection _imageCollection = null;
		private SoundCollection _soundCollection = null;
		/// <summary>
		/// Ticks only during the player's turn and counts down _timeoutCounter.
		/// </summary>
		private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
		private bool _gameInProgress = false;
		/// <summary>
		/// True only while taps are checked against the sequence; the wait loop in StartGame ends
		/// when it goes false.
		/// </summary>
		private bool _playersTurn = false;
		private bool _mistake = false;
		private bool _applicationExiting = false;
		private bool _gamePaused = false;
		/// <summary>
		/// Records that the timer ought to be running but was held off by a pause, so ResumeGame
		/// knows to start it.
		/// </summary>
		private bool _timerDisabled = false;
		/// <summary>
		/// Index into _sequence of the next button the player must tap.
		/// </summary>
		private int _sequenceNum = 0;
		/// <summary>
		/// Holds ImageCollection.Image values in play order; it grows by one each round.
		/// </summary>
		private ArrayList _sequence = null;
		private Random _randomNumberGenerator = null;
		private NumberControl _sequenceLengthControl = null;
		private NumberControl _scoreControl = null;
        /// <summary>
        /// Ticks left before the player times out; 10 ticks of 500 ms give about five seconds.
        /// </summary>
        private int _timeoutCounter = 0;

		public GamePage(PocketSimon startupPage, HighScoreControl highScoreControl, ImageCollection imageCollection, SoundCollection soundCollection)
		{
			_startupPage = startupPage;
			_highScoreControl = highScoreControl;

			_timer.Enabled = false;
			// Together with the counter of 10, this gives the five seconds of idle time the
			// instructions describe.
			_timer.Interval = 500;
			_timer.Tick += new EventHandler(this._timer_Tick);

			_imageCollection = imageCollection;
			_soundCollection = soundCollection;

			_sequence = new ArrayList();
			_mistake = false;
			_playersTurn = false;
			_sequenceNum = 0;
			_randomNumberGenerator = new Random();
			// Starts with the plain board; it is replaced only while a button is lit.
			_background = _imageCollection.GetImage(ImageCollection.Image.Background);

			// Two labels along the top of the panel show the sequence length and the score.
			_sequenceLengthControl = new NumberControl("Sequence Length: ");
			_sequenceLengthControl.Size = new Size(140, 18);
			_sequenceLengthControl.Location = new Point(5, 3);
			_sequenceLengthControl.Parent = this;

			_scoreControl = new NumberControl("Score: ");
			_scoreControl.Size = new Size(110, 18);
			_scoreControl.Location = new Point(155, 3);
			_scoreControl.Parent = this;
		}

		/// <summary>
		/// Blocks until the game ends, keeping the UI alive through DoEvents. It returns after
		/// reporting the score and calling GameOver on the owning form.
		/// </summary>
		public void StartGame()
		{
            // Reset on each tap as well, so the countdown measures time since the last tap or
            // since the start.
            _timeoutCounter = 10;
			_gameInProgress = true;
			_mistake = false;
			_playersTurn = false;
			_timerDisabled = false;
			_gamePaused = false;
			_applicationExiting = false;
			_sequence.Clear();
			
			_scoreControl.Number = 0;
			_sequenceLengthControl.Number = 0;

			// Each pass is one round: add a colour, replay the sequence, then wait for the player.
			while(_gameInProgress)
			{
				Thread.Sleep(500);
				_playersTurn = false;
				// The label is incremented right after, so its Number always equals
				// _sequence.Count during a round.
				_sequence.Add(this.GetNextInSequence());
				_sequenceLengthControl.Increment();
				_startupPage.DoEvents();
				// The player's taps are not checked during playback because _playersTurn is false.
				this.PlaySequence();
				_sequenceNum = 0;
				_playersTurn = true;

                // If the window was deactivated during playback, the timer stays off until
                // ResumeGame sees _timerDisabled.
                if(_gamePaused)
				{
					_timerDisabled = true;
				}
				else
				{
					_timer.Enabled = true;
				}

    			// Busy wait that pumps messages. It ends when the last tap completes the round, a
    			// wrong tap or a timeout sets _mistake, or EndGame or AbortGame clears
    			// _gameInProgress.
    			while(!_mistake && _playersTurn && _gameInProgress)
    			{
    				_startupPage.DoEvents();
    			}

    			// Stops the countdown so it does not run during the next playback.
    			_timer.Enabled = false;
				// A finished round loops to add a button; a mistake or timeout ends the game.
				if(_mistake==true)
				{
					_playersTurn = false;
					_gameInProgress = false;
				}
			}

			// Skipped when the player abandoned the game while closing the window; a New Game menu
			// stop still shows the score.
			if(!_applicationExiting)
			{
				string title;
				string scoreText = "Score: " + _scoreControl.Number.ToString(CultureInfo.InvariantCulture);
				string text;
				
				// Check for new high scores
				if(_scoreControl.Number > _highScoreControl.LowHighScore)
				{
					// A score above the current best, rather than merely above the fifth, gets the
					// top-score message.
					if(_scoreControl.Number > _highScoreControl.HighScore)
					{
						text = "You have the new high score!!" + "\r\n" + "\r\n" + scoreText;
						title = "New High Score!";
					}
					else
					{
						text = "You have a new top 5 high score!" + "\r\n" + "\r\n" + scoreText;
						title = "New Top 5 High Score!";
					}

					NameDialog nameDialog = new NameDialog();
					nameDialog.Message = text;
					nameDialog.Text = title;
					// The name is read only after the modal dialog has closed.
					nameDialog.ShowDialog();

					// AddNewHighScore rechecks the score against the lowest entry, sorts, trims
					// and saves.
					_highScoreControl.AddNewHighScore(nameDialog.Name, _scoreControl.Number);
					nameDialog.Dispose();
				}
				else
				{
					MessageBox.Show(scoreText, "Final Score");
				}
			}

			_startupPage.GameOver();
		}
		/// <summary>
		/// Returns whether the window may close. During a game it asks first and returns false
		/// either way; on Yes it ends the loop so StartGame skips the score dialog and GameOver
		/// closes the window.
		/// </summary>
		public bool AbortGame()
		{
			DialogResult response;
			bool exitApplication = false;

			if(_gameInProgress)
			{
				// Holds the countdown so the player cannot time out while the question is on
				// screen.
				PauseGame();
				response = MessageBox.Show("Are you sure you want to abandon the current game?", "Abandon game?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

				if(response==DialogResult.Yes)
				{
					_applicationExiting = true;
					ResumeGame();
					_gameInProgress = false;
				}

				ResumeGame();
			}
			else
			{
				// With no game running, marking the exit lets the close go ahead straight away.
				_applicationExiting = true;
				exitApplication = true;
			}

			return exitApplication;
		}

		internal bool ApplicationExiting
		{
			get { return _applicationExiting; }
		}
		/// <summary>
		/// Called when the window is deactivated and before the abandon question. It only records
		/// _timerDisabled if the timer was actually running.
		/// </summary>
		internal void PauseGame()
		{
			_gamePaused = true;
			if(_timer.Enabled)
			{
				_timerDisabled = true;
				_timer.Enabled = false;
			}
		}

		/// <summary>
		/// Restarts the timer only if a pause stopped it; with nothing stopped, only the paused
		/// flag is cleared.
		/// </summary>
		internal void ResumeGame()
		{
			_gamePaused = false;
			if(_timerDisabled)
			{
				_timerDisabled = false;
				_timer.Enabled = true;
			}
		}
		/// <summary>
		/// Takes effect when the game loop or PlaySequence next checks the flag.
		/// </summary>
		public void EndGame()
		{
			_gameInProgress = false;
		}
		/// <summary>
		/// Handles a tap on the board, comparing the tapped quadrant with the next button in the
		/// sequence.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any tap restarts the timeout, even one outside the player's turn.
            _timeoutCounter = 10;

			// Taps during playback or after the round is complete are ignored.
			if(_playersTurn && _sequenceNum<_sequence.Count)
			{
				ImageCollection.Image button = (ImageCollection.Image)_sequence[_sequenceNum];
				ImageCollection.Image image = ImageCollection.Image.NumImages;

				// The board is split at x 116 and y 150; for example, a tap at (200, 100) is Red
				// and one at (50, 200) is Yellow.
				if(e.X>116)
				{
					if(e.Y>150)
						image = ImageCollection.Image.Green;
					else
						image = ImageCollection.Image.Red;
				}
				else
				{
					if(e.Y>150)
						image = ImageCollection.Image.Yellow;
					else
						image = ImageCollection.Image.Blue;
				}
			
				if(button == image)
				{
					// One point per correct tap, so finishing rounds 1 to 3 without a miss scores
					// 1 + 2 + 3 = 6.
					_scoreControl.Increment();

					bool playShortSound = _sequenceLengthControl.Number >= Constants.Game.SpeedUpSequenceLength;
					// Echoes the tap with a 200 ms press whatever the speed, using the short sound
					// from length 7 on.
					this.ActivateButton(image, Constants.Game.UserClickDelay, playShortSound, false);
				
					_sequenceNum++;

					// Completing the sequence ends the turn; the game loop then adds the next
					// button.
					if(_sequenceNum == _sequence.Count)
					{
						_playersTurn = false;
					}
				}
				else
				{
					// A wrong tap lights the button that was expected, with the razz sound, for
					// 700 ms.
					this.ActivateButton(button, false, true);
					_mistake = true;
					_playersTurn = false;
				}
			}
		}

		/// <summary>
		/// Replays the whole sequence. Each button is lit and sounded, then there is a gap before
		/// the next.
		/// </summary>
		protected void PlaySequence()
		{
			// could have done these calculations for every sequence item, but that would waste cycles, so do it once
			int delayAmount = Constants.Game.DelayBetweenButtons;
            // The length label was already incremented for this round, so the seventh round is the
            // first played fast.
            bool playShortSound = _sequenceLengthControl.Number >= Constants.Game.SpeedUpSequenceLength;
 
            if (playShortSound)
			{
				delayAmount = Constants.Game.ShortDelayBetweenButtons;
			}

			foreach(ImageCollection.Image button in _sequence)
			{
				// Lets EndGame or AbortGame stop the replay between buttons instead of after the
				// whole sequence.
				if(_gameInProgress)
				{
					// Pumps messages between buttons so menu clicks and window events are handled
					// during playback.
					_startupPage.DoEvents();
					this.ActivateButton(button, playShortSound, false);
					Thread.Sleep(delayAmount);
				}
			}
		}

		/// <summary>
		/// Chooses the press length, 200 ms for short mode or 300 ms otherwise, and delegates to
		/// the overload below.
		/// </summary>
		protected void ActivateButton(ImageCollection.Image button, bool playShortSound, bool razz)
		{
			int sleepAmount = 0;
			if(playShortSound)
			{
				sleepAmount = Constants.Game.ShortButtonPressLength;
			}
			else
			{
				sleepAmount = Constants.Game.ButtonPressLength;
			}

			ActivateButton(button, sleepAmount, playShortSound, razz);
		}

		/// <summary>
		/// Shows the button lit and plays its sound. It blocks for the press length and then shows
		/// the plain board again. A razz replaces both the sound and the duration.
		/// </summary>
		protected void ActivateButton(ImageCollection.Image button, int sleepAmount, bool playShortSound, bool razz)
		{
			byte[] sound = null;
			
			_background = _imageCollection.GetImage(button);
			
			if(razz)
			{
				// The razz always lasts 700 ms, overriding the length passed in.
				sleepAmount = Constants.Game.RazzSoundLength;
				sound = _soundCollection.GetSound(SoundCollection.Sound.Razz);
			}
			else
			{
				// Each colour has a normal and a short sound; any other image value leaves the
				// sound null, which plays nothing.
				switch(button)
				{
					case ImageCollection.Image.Blue:
					{
						if(playShortSound)
							sound = _soundCollection.GetSound(SoundCollection.Sound.BlueShort);
						else
							sound = _soundCollection.GetSound(SoundCollection.Sound.Blue);

						break;
					}
					case ImageCollection.Image.Red:
					{
						if(playShortSound)
							sound = _soundCollection.GetSound(SoundCollection.Sound.RedShort);
						else
							sound = _soundCollection.GetSound(SoundCollection.Sound.Red);

						break;
					}
					case ImageCollection.Image.Yellow:
					{
						if(playShortSound)
							sound = _soundCollection.GetSound(SoundCollection.Sound.YellowShort);
						else
							sound = _soundCollection.GetSound(SoundCollection.Sound.Yellow);
					
						break;
					}
					case ImageCollection.Image.Green:
					{
						if(playShortSound)
							sound = _soundCollection.GetSound(SoundCollection.Sound.GreenShort);
						else
							sound = _soundCollection.GetSound(SoundCollection.Sound.Green);
					
						break;
					}
				}
			}

			// Refresh repaints at once, so the lit image is on screen before the thread sleeps.
			this.Refresh();

			// The sound starts asynchronously, so the sleep below sets how long the button stays
			// lit.
			Utility.PlaySound(sound);
			
			Thread.Sleep(sleepAmount);
			_background = _imageCollection.GetImage(ImageCollection.Image.Background);
			this.Refresh();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			// Draws the part of the image that starts 26 pixels down, placed at the panel's
			// origin.
			graphics.DrawImage(_background, 0, 0, new Rectangle(0, 26, 240, 294), GraphicsUnit.Pixel);
		}

		internal ImageCollection.Image GetNextInSequence()
		{
			ImageCollection.Image image = ImageCollection.Image.NumImages;

			// Next(4) returns 0 to 3, one per colour, so the initial NumImages value is always
			// replaced.
			switch(_randomNumberGenerator.Next(4))
			{
				case 0:
					image = ImageCollection.Image.Blue;
					break;
				case 1:
					image = ImageCollection.Image.Yellow;
					break;
				case 2:
					image = ImageCollection.Image.Green;
					break;
				case 3:
					image = ImageCollection.Image.Red;
					break;
			}

			return image;
		}
        
        /// <summary>
        /// Runs every 500 ms during the player's turn and times them out when the counter reaches
        /// zero.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
		{
			// The counter hits exactly zero only once after each reset, so the timeout fires once;
			// further ticks take it below zero.
			if(Interlocked.Decrement(ref _timeoutCounter) == 0)
            {
				_playersTurn = false;
                _mistake = true; // used to stop the loop, and save computations

                // Shows the player the button they should have tapped next, with the razz sound.
                this.ActivateButton((ImageCollection.Image)_sequence[_sequenceNum], false, true);
            }
		}
    }

    /// <summary>
    /// Panel that lists up to five high scores and keeps them in a list sorted highest first. It
    /// loads them from XML when created and saves them after each change.
    /// </summary>
    public class HighScoreControl : Panel
    {
        public const int        MaxHighScores = 5;
        /// <summary>
        /// Both files are placed in the directory that holds the executable.
        /// </summary>
        private const string    HighScoreFileName = "HighScores.dat";
        private const string    BackupHighScoreFileName = "HighScores.bak";
        private string          _highScoreFileNamePath = null;
		private string          _backupHighScoreFileNamePath = null;
		private XmlDocument     _highScoresDoc = null;
        private ArrayList       _highScoreArray = null;
        private int             _highScore = 0;
        private int             _lowHighScore = 0;
        /// <summary>
        /// Orders entries highest score first for every sort.
        /// </summary>
        private HighScoreArrayEntryComparer  _highScoreComparer = null;
        private Font            _titleFont = null;
        private Font            _scoresFont = null;
        private Brush           _brush = null;

        public HighScoreControl()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            _titleFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            _scoresFont = new Font(FontFamily.GenericSerif, 10, FontStyle.Regular);
            _brush = new SolidBrush(this.ForeColor);

			// The assembly's CodeBase is a file URI; LocalPath turns it into a path whose
			// directory holds the score files.
			string executionPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

			_highScore = 0;
            _lowHighScore = 0;
			_highScoreFileNamePath = Path.Combine(executionPath, HighScoreFileName);
			_backupHighScoreFileNamePath = Path.Combine(executionPath, BackupHighScoreFileName);
			_highScoreComparer = new HighScoreArrayEntryComparer();
            _highScoreArray = new ArrayList(MaxHighScores);
            Load();
        }
        /// <summary>
        /// Reads the main score file into the document, then fills the list from it. If reading the
        /// main file throws, it loads the backup instead and rewrites the main file from it. A
        /// missing main file just leaves the document empty.
        /// </summary>
        protected void Load()
        {
        	try
        	{
				_highScoresDoc = new XmlDocument(new NameTable());
				if(File.Exists(_highScoreFileNamePath))
				{
					_highScoresDoc.Load(_highScoreFileNamePath);
				}
        	}
			catch(Exception)
			{
				try
				{
					if(File.Exists(_backupHighScoreFileNamePath))
					{
						_highScoresDoc.Load(_backupHighScoreFileNamePath);
						_highScoresDoc.Save(_highScoreFileNamePath);
					}
				}
				catch(Exception)
				{
					// Eat any exceptions because it doesnt matter if the original and backup highscore files dont exist
				}
			}

            // Runs whatever happened above; an empty document adds no entries and leaves both
            // scores at 0.
            XmlToArray();
        }

        /// <summary>
        /// Rebuilds the document from the list and copies the existing file to the backup before
        /// overwriting it, so a failed write still leaves the previous scores in the backup. All
        /// errors are swallowed.
        /// </summary>
        protected void Save()
        {
        	try
        	{
				_highScoresDoc = new XmlDocument(new NameTable());
	            ArrayToXml();

				try
				{
					if(File.Exists(_highScoreFileNamePath))
					{
						File.Copy(_highScoreFileNamePath, _backupHighScoreFileNamePath, true);
					}
				}
				catch(Exception)
				{
					// Eat any exceptions because it doesnt matter if we cant create a backup file
				}

				try
				{
					_highScoresDoc.Save(_highScoreFileNamePath);
				}
				catch(Exception)
				{
					// Eat any exceptions because we dont want to ruin the rest of the game
				}
        	}
			catch(Exception)
			{
				// Eat any exceptions because we dont want to ruin the rest of the game
			}
        }

        /// <summary>
        /// Appends each HighScore element's name and invariant-culture score to the list, sorts
        /// highest first, trims to five, and updates the high and low marks.
        /// </summary>
        protected void XmlToArray()
        {
        	if( _highScoresDoc.DocumentElement != null )
			{
				// Matches by both local name and namespace, so elements must be in the game's XML
				// namespace.
				XmlNodeList workNodes = _highScoresDoc.DocumentElement.GetElementsByTagName(Constants.Xml.HighScoreNode, Constants.Xml.Namespace);
				if(workNodes != null)
				{
					foreach(XmlNode workNode in workNodes)
					{
						_highScoreArray.Add(new HighScoreArrayEntry(
							workNode.Attributes[Constants.Xml.NameAttr].Value, 
							int.Parse(workNode.Attributes[Constants.Xml.ScoreAttr].Value, CultureInfo.InvariantCulture)));
					}

					// Sorting before the trim keeps the five best even if the file held more.
					_highScoreArray.Sort(0, _highScoreArray.Count, _highScoreComparer);
					if(_highScoreArray.Count > MaxHighScores)
					{
						_highScoreArray.RemoveRange(MaxHighScores, _highScoreArray.Count - MaxHighScores);
					}
					
					FillHighAndLowScores();
				}
			}
        }

        /// <summary>
        /// The high mark comes from the first entry. The low mark is set only once the list is
        /// full. For example, 50, 40 and 30 give high 50 and low 0, while 50, 40, 30, 20 and 10
        /// give low 10.
        /// </summary>
        private void FillHighAndLowScores()
        {
            // fill high and low high scores
            if( _highScoreArray.Count > 0 )
                _highScore = ((HighScoreArrayEntry)_highScoreArray[0]).Score;
            
            if( _highScoreArray.Count >= MaxHighScores )
                _lowHighScore = ((HighScoreArrayEntry)_highScoreArray[_highScoreArray.Count - 1]).Score;
        }

        /// <summary>
        /// Writes a HighScores root element with one HighScore element per entry into a string,
        /// then loads that string into the document; the finally block closes both writers.
        /// </summary>
        protected void ArrayToXml()
        {
            StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

        	try
			{
				xmlWriter.WriteStartElement(Constants.Xml.HighScoresNode, Constants.Xml.Namespace);

				if( _highScoreArray != null )
				{
					foreach(HighScoreArrayEntry highScoreEntry in _highScoreArray)
					{
						xmlWriter.WriteStartElement(Constants.Xml.HighScoreNode, Constants.Xml.Namespace);
						xmlWriter.WriteAttributeString(Constants.Xml.NameAttr, highScoreEntry.Name);
						xmlWriter.WriteAttributeString(Constants.Xml.ScoreAttr, highScoreEntry.Score.ToString(CultureInfo.InvariantCulture));
						xmlWriter.WriteEndElement();
					}
				}

				xmlWriter.WriteEndElement();
				
				_highScoresDoc.LoadXml(stringWriter.ToString());
			}
			finally
			{
				if(xmlWriter!=null) xmlWriter.Close();
				if(stringWriter!=null) stringWriter.Close();
			}
        }
        
        /// <summary>
        /// A score equal to the lowest is rejected. Example: with 50, 40, 30, 20, 10 and a new 25,
        /// sorting gives 50, 40, 30, 25, 20, 10, the trim drops 10, and the low mark becomes 20.
        /// </summary>
        public void AddNewHighScore(string name, int score)
        {
			// Add scores only if they are greater than the lowest possible high score
			if(score > _lowHighScore)
			{
				// add new score to high score list
				_highScoreArray.Add(new HighScoreArrayEntry(name, score));

				// Sort and trim high score list
				_highScoreArray.Sort(0, _highScoreArray.Count, _highScoreComparer);
				if(_highScoreArray.Count > MaxHighScores)
				{
					_highScoreArray.RemoveRange(MaxHighScores, _highScoreArray.Count - MaxHighScores);
				}
	            
				// Readjust high and lowhigh scores
				FillHighAndLowScores();

				// Save 
				Save();
			}
        }

        /// <summary>
        /// Empties the list and saves an empty root element. It repaints and then zeroes both marks
        /// directly, since FillHighAndLowScores leaves them untouched when the list is empty.
        /// </summary>
        public void Reset()
        {
            _highScoreArray.Clear();
            Save();

            this.Refresh();

            _highScore = 0;
            _lowHighScore = 0;
        }

        public int HighScore
        {
            get { return _highScore; }
        }

        public int LowHighScore
        {
            get { return _lowHighScore; }
        }

        protected override void Dispose( bool disposing )
        {
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Text = "HighScoreControl";
            this.Paint += new PaintEventHandler(this.HighScoreControl_Paint);
        }
        #endregion

        /// <summary>
        /// Draws a frame and the title, then one row per entry 11 pixels apart, with the name at x
        /// 6 and the score at x 90.
        /// </summary>
        private void HighScoreControl_Paint(object sender, PaintEventArgs e)
        {
            float yVal = 1;

            using(Pen pen = new Pen(Color.Black))
                e.Graphics.DrawRectangle(pen, 0, 0, this.Width-1, this.Height-1);
            e.Graphics.DrawString("Top Brainiacs", _titleFont, _brush, 20, yVal);
            yVal += 19;

            if( _highScoreArray != null )
            {
                foreach(HighScoreArrayEntry highScoreEntry in _highScoreArray)
                {
                    e.Graphics.DrawString(highScoreEntry.Name, _scoresFont, _brush, 6, yVal);
                    // Scores are shown in the current culture but stored in the file with the
                    // invariant culture.
                    e.Graphics.DrawString(highScoreEntry.Score.ToString(CultureInfo.CurrentCulture), _scoresFont, _brush, 90, yVal);
                    yVal += 11;
                }
            }
        }
    }

    /// <summary>
    /// Immutable pair of player name and score stored in the high-score list.
    /// </summary>
    internal class HighScoreArrayEntry
    {
        private string  _name = null;
        private int     _score = 0;

        public HighScoreArrayEntry(string name, int score)
        {
            _name = name;
            _score = score;
        }

        public string Name
        {
            get { return _name; }
        }
        public int Score
        {
            get { return _score; }
        }
    }

    /// <summary>
    /// Sorts high-score entries in descending order of score.
    /// </summary>
    public class HighScoreArrayEntryComparer : IComparer
    {
        /// <summary>
        /// Returns -1 when x has the higher score, so it comes first; equal scores compare as 0 and
        /// ArrayList.Sort does not keep their order.
        /// </summary>
        public int Compare(object x, object y)
        {
            int ret = 0;
            HighScoreArrayEntry first = x as HighScoreArrayEntry;
            HighScoreArrayEntry second = y as HighScoreArrayEntry;

            if(first.Score == second.Score)
            {
                ret = 0;
            }
            else if(first.Score > second.Score)
            {
                ret = -1;
            }
            else
            {
                ret = 1;
            }

            return ret;
        }
    }

    /// <summary>
    /// Loads the game images from embedded resources once and hands them out by enum value.
    /// </summary>
    public class ImageCollection
    {
        /// <summary>
        /// The values index the image array, and NumImages is its length; they also name the
        /// board's four colours.
        /// </summary>
        public enum Image
        {
            Background = 0,
			Red,
			Green,
			Yellow,
			Blue,
			Title,
            NumImages
        }

		private Bitmap[] _images = null;

		public ImageCollection()
		{
			// Every slot below NumImages is filled from an embedded JPEG resource.
			_images = new Bitmap[(int)ImageCollection.Image.NumImages];

			_images[(int)ImageCollection.Image.Background]  = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.PocketSimon.Images.GameBackground.jpg"));
			_images[(int)ImageCollection.Image.Red]         = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.PocketSimon.Images.Red.jpg"));
			_images[(int)ImageCollection.Image.Green]       = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.PocketSimon.Images.Green.jpg"));
			_images[(int)ImageCollection.Image.Yellow]      = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.PocketSimon.Images.Yellow.jpg"));
			_images[(int)ImageCollection.Image.Blue]        = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.PocketSimon.Images.Blue.jpg"));	
			_images[(int)ImageCollection.Image.Title]       = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.PocketSimon.Images.Title.jpg"));	
		}

        public Bitmap GetImage(ImageCollection.Image image)
        {
            return _images[(int)image];
        }
	}

	/// <summary>
	/// Holds every game sound as raw WAV bytes, looked up by enum value.
	/// </summary>
	public class SoundCollection
	{
		/// <summary>
		/// The enum names form the resource names, so renaming a value requires renaming its WAV
		/// resource.
		/// </summary>
		public enum Sound
		{
			Blue = 0,
			BlueShort,
			Red,
			RedShort,
			Yellow,
			YellowShort,
			Green,
			GreenShort,
			Razz,
			NumSounds
		}

		private byte[][] _sounds = null;

		public SoundCollection()
		{
			// Each sound is read once into its own slot from the WAV resource named after its enum value.
			_sounds = new byte[(int)SoundCollection.Sound.NumSounds][];

			for(int i = 0; i < _sounds.Length; i++)
			{
				// For example, BlueShort loads the resource
				// Selvivex.PocketSimon.Sounds.BlueShort.wav; NumSounds is excluded because the
				// loop stops before it.
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selvivex.PocketSimon.Sounds." + ((SoundCollection.Sound)i).ToString() + ".wav");
				_sounds[i] = new byte[stream.Length];
				stream.Read(_sounds[i], 0, _sounds[i].Length);
				stream.Close();
			}
		}

		public byte[] GetSound(SoundCollection.Sound sound)
		{
			return _sounds[(int)sound];
		}
	}

	/// <summary>
	/// Static helpers shared by the whole program; the private constructor keeps it from being
	/// instantiated.
	/// </summary>
	internal class Utility
	{
		private Utility() {}

		/// <summary>
		/// Process-wide switch, set by the main form from the registry and the Disable Sound menu
		/// item.
		/// </summary>
		private static bool _soundDisabled = false;

		internal static bool SoundDisabled
		{
			get { return _soundDisabled; }
			set { _soundDisabled = value; }
		}

		/// <summary>
		/// Starts the WAV sound and returns at once; a null sound, or any sound while sound is
		/// disabled, plays nothing.
		/// </summary>
		internal static void PlaySound(byte[] sound)
		{
			if(sound != null && !_soundDisabled)
			{
				// Each call plays from a new stream over the same stored bytes.
				SoundPlayer player = new SoundPlayer(new MemoryStream(sound));
				player.Play();
			}
		}
	}

	/// <summary>
	/// Read-only, scrolling dialog that shows the game's instructions.
	/// </summary>
	public class InstructionsDialog : Form
	{
		private TextBox _instructionsTextBox;

		public InstructionsDialog()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			this.MinimizeBox = false;

			// The text is built by appending sections, each ended by CRLF pairs.
			_instructionsTextBox.Text =  "Summary:\r\n";
			_instructionsTextBox.Text += "Pocket Simon is like having the electronic version of Simon in your pocket!\r\n\r\n";
			_instructionsTextBox.Text += "How To Play:\r\n";
			_instructionsTextBox.Text += "Simon will start by giving it's first signal. You repeat the signal by tapping on";
			_instructionsTextBox.Text += " the button which was illuminated. \r\n\r\n";
            _instructionsTextBox.Text += "Each time to successfully follow Simon's lead, Simon will repeat the sequence and increase the sequence";
            _instructionsTextBox.Text += " length by one signal. This repeats until you either tap a button out of sequence, or you do not tap a button within";
			// The five seconds matches 10 timer ticks of 500 ms in GamePage.
			_instructionsTextBox.Text += " 5 seconds. ";
			_instructionsTextBox.Text += "If either of those things happen, Simon will buzz you and illuminate the button which should have been tapped.\r\n\r\n";
			_instructionsTextBox.Text += "Scoring:\r\n";
			_instructionsTextBox.Text += "Each time you tap a button in the correct sequence, a point it added to your score.";

		}
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._instructionsTextBox = new System.Windows.Forms.TextBox();
			// 
			// _instructionsTextBox
			// 
			this._instructionsTextBox.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular);
			this._instructionsTextBox.Multiline = true;
			this._instructionsTextBox.ReadOnly = true;
			this._instructionsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this._instructionsTextBox.Size = new System.Drawing.Size(240, 294);
			this._instructionsTextBox.Text = "";
			// 
			// InstructionsDialog
			// 
			this.ClientSize = new System.Drawing.Size(234, 288);
			this.Controls.Add(this._instructionsTextBox);
			this.Text = "Instructions";

		}
		#endregion
	}

    /// <summary>
    /// Modal dialog that asks a high-scoring player for a name of at most 10 characters, showing
    /// the soft keyboard while the name box has focus.
    /// </summary>
    public class NameDialog : Form
    {
        /// <summary>
        /// Pre-filled into the name box, selected on focus, and put back if the box is left blank.
        /// </summary>
        private const string DefaultName = "Anonymous";

        private Label _nameLabel;
        private MainMenu mainMenu1;
        private TextBox _nameTextBox;
        private Label _highScoreLabel;
        private InputPanel _inputPanel;
        public NameDialog()
        {
            InitializeComponent();
            // The soft input panel is turned on and off by the name box's focus handlers.
            _inputPanel = new InputPanel();
        }

        public string Message
        {
            set { _highScoreLabel.Text = value; }
        }        
        /// <summary>
        /// Read by GamePage after ShowDialog returns; surrounding spaces are removed.
        /// </summary>
        public string Name
        {
            get { return _nameTextBox.Text.Trim(); }
        }
        /// <summary>
        /// Disposes the child controls explicitly before the base form.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            _nameLabel.Dispose();
            _nameTextBox.Dispose();
            _highScoreLabel.Dispose();
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this._highScoreLabel = new System.Windows.Forms.Label();
            // 
            // _nameLabel
            // 
            this._nameLabel.Location = new System.Drawing.Point(32, 112);
            this._nameLabel.Size = new System.Drawing.Size(136, 20);
            this._nameLabel.Text = "Name (10 chars max): ";
            // 
            // _nameTextBox
            // 
            this._nameTextBox.Location = new System.Drawing.Point(32, 128);
            this._nameTextBox.MaxLength = 10;
            this._nameTextBox.Text = DefaultName;
            this._nameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._nameTextBox_KeyDown);
            this._nameTextBox.GotFocus += new System.EventHandler(this._nameTextBox_GotFocus);
            this._nameTextBox.LostFocus += new System.EventHandler(this._nameTextBox_LostFocus);
            // 
            // _highScoreLabel
            // 
            this._highScoreLabel.Location = new System.Drawing.Point(32, 24);
            this._highScoreLabel.Size = new System.Drawing.Size(192, 88);
            // 
            // NameDialog
            // 
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.ClientSize = new System.Drawing.Size(238, 268);
            this.Controls.Add(this._highScoreLabel);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = "Enter Your Name";

        }
        #endregion

        /// <summary>
        /// Shows the soft keyboard and selects the default name, so typing replaces it instead of
        /// adding to it.
        /// </summary>
        private void _nameTextBox_GotFocus(object sender, System.EventArgs e) // Name TextBox got focus
        {
            _inputPanel.Enabled = true;

            this.OnGotFocus(e);
            if(_nameTextBox.Text == DefaultName)
            {
                _nameTextBox.SelectAll();
            }
        }
        /// <summary>
        /// A blank or all-space name becomes the default again before the keyboard is hidden.
        /// </summary>
        private void _nameTextBox_LostFocus(object sender, System.EventArgs e) // Name TextBox lost focus
        {
            if(_nameTextBox.Text.Trim().Length==0)
            {
                _nameTextBox.Text = DefaultName;
            }

            _inputPanel.Enabled = false;
            this.OnLostFocus(e);
        }
        /// <summary>
        /// Return closes the dialog, which ends ShowDialog in GamePage.
        /// </summary>
        private void _nameTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                this.Close();
            }
        }
    }

    /// <summary>
    /// Label that shows a fixed prefix followed by a whole number, for example "Score: 6". Every
    /// change repaints it through Invoke.
    /// </summary>
    public class NumberControl : Label
    {
        private int _number = 0;
        private EventHandler _updateDisplayHandler = null;
        private String _label = null;

        public NumberControl(string label)
        {
            _number = 0;
            _updateDisplayHandler = new EventHandler(UpdateDisplay);
            _label = label;
        }
        public int Number
        {
            get{ return _number; }
            // Setting Number redraws the text immediately through Invoke.
            set{_number = value; this.Invoke(_updateDisplayHandler); }
        }
        public int Decrement(int decrementAmount)
        {
            _number -= decrementAmount;
            this.Invoke(_updateDisplayHandler);

            return _number;
        }
        public int Increment(int incrementAmount)
        {
            _number += incrementAmount;
            this.Invoke(_updateDisplayHandler);

            return _number;
        }
        public int Increment()
        {
			// Returns the new value and redraws the label.
			int retVal = Interlocked.Increment(ref _number);
            this.Invoke(_updateDisplayHandler);

            return retVal;
        }
        /// <summary>
        /// Stores the result clamped at zero but returns it unclamped. From 0 it returns -1 and
        /// leaves 0 shown.
        /// </summary>
        public int Decrement()
        {
			int retVal = Interlocked.Decrement(ref _number);
            _number = Math.Max(retVal, 0);
            this.Invoke(_updateDisplayHandler);

            return retVal;
        }

        protected void UpdateDisplay(object sender, System.EventArgs e)
        {
            // Refresh forces the repaint now, which matters while the game loop blocks the message
            // queue between DoEvents calls.
            this.Text = _label + _number.ToString(CultureInfo.InvariantCulture);
            this.Refresh();
        }
    }

	/// <summary>
	/// Main form: shows the title image and the high-score panel, owns the menu, and passes window
	/// events to the game page.
	/// </summary>
	public class PocketSimon : Form
	{
		private HighScoreControl _highScoreControl = null;
		private GamePage _gamePage = null;
		private Bitmap _title = null;
		private MainMenu _mainMenu;
		private MenuItem _gameMenuItem;
		private MenuItem _optionsMenuItem;
		private MenuItem _instructionsMenuItem;
		private MenuItem _resetHighScoresMenuItem;
		private MenuItem _disableSoundMenuItem;
		private MenuItem _hideScoresMenuItem;
		private MenuItem _exitMenuItem;

		public PocketSimon()
		{
			InitializeComponent();

			// One image collection serves both the title and the game page.
			ImageCollection imageCollection = new ImageCollection();
			_title = imageCollection.GetImage(ImageCollection.Image.Title);

			_highScoreControl = new HighScoreControl();
			_highScoreControl.Location = new Point(50, 190);
			_highScoreControl.Size = new Size(140, 80);
			_highScoreControl.Parent = this;

			// The game page covers the whole title page while a game runs.
			_gamePage = new GamePage(this, _highScoreControl, imageCollection, new SoundCollection());
			_gamePage.Size = this.ClientSize;
			_gamePage.Visible = false;
			_gamePage.Parent = this;

			// CreateSubKey opens the key or creates it on first run. A missing value reads as 0,
			// so both options default to off.
			using(RegistryKey key = Registry.CurrentUser.CreateSubKey(Constants.RegInfo.PocketSimonRegistryPath))
			{
				// SaveSetting writes these values as integers 1 or 0, which the int cast here
				// expects.
				_disableSoundMenuItem.Checked = (int)key.GetValue(Constants.RegInfo.DisableSoundRegistryValueName, 0) != 0;
				_hideScoresMenuItem.Checked = (int)key.GetValue(Constants.RegInfo.HideScoresRegistryValueName, 0) != 0;
			}
			Utility.SoundDisabled = _disableSoundMenuItem.Checked;
			_highScoreControl.Visible = !_hideScoresMenuItem.Checked;
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new PocketSimon());
		}

		/// <summary>
		/// Lets GamePage pump the message queue during its blocking loops without calling
		/// Application itself.
		/// </summary>
		public void DoEvents()
		{
			Application.DoEvents();
		}

		/// <summary>
		/// Called at the end of StartGame to return to the title page.
		/// </summary>
		public void GameOver()
		{
			_gamePage.Visible = false;
			// Restores the menu text that _gameMenuItem_Click changed to End Game.
			_gameMenuItem.Text = "New Game";

			// The player chose to abandon the game while closing the window.
			if(_gamePage.ApplicationExiting)
			{
				this.Close();
			}
		}

		/// <summary>
		/// The first start records the end of the trial; a start after it has passed says so and
		/// closes the window from the message loop, since it cannot close while it loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			using(RegistryKey key = Registry.CurrentUser.CreateSubKey(Constants.RegInfo.PocketSimonRegistryPath))
			{
				string expiration = (string)key.GetValue(Constants.RegInfo.ExpirationDateRegistryValueName);
				if(expiration == null)
				{
					// On first start, records an end date seven days from now.
					key.SetValue(Constants.RegInfo.ExpirationDateRegistryValueName, DateTime.Now.AddDays(Constants.Registration.TrialLength).ToString(CultureInfo.InvariantCulture));
				}
				else if(DateTime.Parse(expiration, CultureInfo.InvariantCulture) < DateTime.Now)
				{
					MessageBox.Show("The trial period has expired.", "Pocket Simon");
					this.BeginInvoke(new MethodInvoker(this.Close));
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Draws the title image the same way GamePage draws the board, from 26 pixels down in
			// the image.
			e.Graphics.DrawImage(_title, 0, 0, new Rectangle(0, 26, 240, 294), GraphicsUnit.Pixel);
		}

		/// <summary>
		/// During a game AbortGame asks whether to abandon it and returns false, so the close is
		/// cancelled; on Yes GameOver closes the window once the game has stopped.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			e.Cancel = !_gamePage.AbortGame();
			base.OnClosing(e);
		}

		/// <summary>
		/// Paired with OnDeactivate so time spent away from the window does not count against the
		/// player.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			_gamePage.ResumeGame();
			base.OnActivated(e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			_gamePage.PauseGame();
			base.OnDeactivate(e);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._mainMenu = new System.Windows.Forms.MainMenu();
			this._gameMenuItem = new System.Windows.Forms.MenuItem();
			this._optionsMenuItem = new System.Windows.Forms.MenuItem();
			this._instructionsMenuItem = new System.Windows.Forms.MenuItem();
			this._resetHighScoresMenuItem = new System.Windows.Forms.MenuItem();
			this._disableSoundMenuItem = new System.Windows.Forms.MenuItem();
			this._hideScoresMenuItem = new System.Windows.Forms.MenuItem();
			this._exitMenuItem = new System.Windows.Forms.MenuItem();
			// 
			// _mainMenu
			// 
			this._mainMenu.MenuItems.Add(this._gameMenuItem);
			this._mainMenu.MenuItems.Add(this._optionsMenuItem);
			// 
			// _gameMenuItem
			// 
			this._gameMenuItem.Text = "New Game";
			this._gameMenuItem.Click += new System.EventHandler(this._gameMenuItem_Click);
			// 
			// _optionsMenuItem
			// 
			this._optionsMenuItem.MenuItems.Add(this._instructionsMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._resetHighScoresMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._disableSoundMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._hideScoresMenuItem);
			this._optionsMenuItem.MenuItems.Add(this._exitMenuItem);
			this._optionsMenuItem.Text = "Menu";
			// 
			// _instructionsMenuItem
			// 
			this._instructionsMenuItem.Text = "Instructions";
			this._instructionsMenuItem.Click += new System.EventHandler(this._instructionsMenuItem_Click);
			// 
			// _resetHighScoresMenuItem
			// 
			this._resetHighScoresMenuItem.Text = "Reset High Scores";
			this._resetHighScoresMenuItem.Click += new System.EventHandler(this._resetHighScoresMenuItem_Click);
			// 
			// _disableSoundMenuItem
			// 
			this._disableSoundMenuItem.Text = "Disable Sound";
			this._disableSoundMenuItem.Click += new System.EventHandler(this._disableSoundMenuItem_Click);
			// 
			// _hideScoresMenuItem
			// 
			this._hideScoresMenuItem.Text = "Hide Scores";
			this._hideScoresMenuItem.Click += new System.EventHandler(this._hideScoresMenuItem_Click);
			// 
			// _exitMenuItem
			// 
			this._exitMenuItem.Text = "Exit";
			this._exitMenuItem.Click += new System.EventHandler(this._exitMenuItem_Click);
			// 
			// PocketSimon
			// 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Menu = this._mainMenu;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Text = "Pocket Simon";

		}
		#endregion

		private void _gameMenuItem_Click(object sender, System.EventArgs e)
		{
			// While a game runs the same item ends it; StartGame returns only once the game is over.
			if(_gamePage.Visible)
			{
				_gamePage.EndGame();
			}
			else
			{
				_gameMenuItem.Text = "End Game";
				_gamePage.Visible = true;
				_gamePage.BringToFront();
				// Menu clicks during the game reach this handler again through DoEvents, and then
				// the branch above ends the game.
				_gamePage.StartGame();
			}
		}
		private void _instructionsMenuItem_Click(object sender, System.EventArgs e)
		{
			// Modal; the dialog is disposed as soon as it closes.
			InstructionsDialog instructionsDialog = new InstructionsDialog();
			instructionsDialog.ShowDialog();
			instructionsDialog.Dispose();
		}
		private void _resetHighScoresMenuItem_Click(object sender, System.EventArgs e)
		{
			// Clears the scores, writes the empty file, and repaints the panel.
			_highScoreControl.Reset();
		}
		/// <summary>
		/// Flips the check mark, applies it to all sound output, and saves it for the next start.
		/// </summary>
		private void _disableSoundMenuItem_Click(object sender, System.EventArgs e)
		{
			_disableSoundMenuItem.Checked = !_disableSoundMenuItem.Checked;
			Utility.SoundDisabled = _disableSoundMenuItem.Checked;
			SaveSetting(Constants.RegInfo.DisableSoundRegistryValueName, _disableSoundMenuItem.Checked);
		}
		/// <summary>
		/// Hides or shows the high-score panel and saves the choice.
		/// </summary>
		private void _hideScoresMenuItem_Click(object sender, System.EventArgs e)
		{
			_hideScoresMenuItem.Checked = !_hideScoresMenuItem.Checked;
			_highScoreControl.Visible = !_hideScoresMenuItem.Checked;
			SaveSetting(Constants.RegInfo.HideScoresRegistryValueName, _hideScoresMenuItem.Checked);
		}
		private void _exitMenuItem_Click(object sender, System.EventArgs e)
		{
			// Goes through OnClosing, so a running game asks for confirmation first.
			this.Close();
		}

		/// <summary>
		/// Stores the flag as integer 1 or 0 under the game's registry key, creating the key if
		/// needed.
		/// </summary>
		private void SaveSetting(string valueName, bool value)
		{
			using(RegistryKey key = Registry.CurrentUser.CreateSubKey(Constants.RegInfo.PocketSimonRegistryPath))
			{
				key.SetValue(valueName, value ? 1 : 0);
			}
		}
	}

}
