/*
 * Loads every image and sound the game uses: each image must be 240 by 320, each sound a RIFF
 * wave.
 */
using System;
using Selvivex.PocketSimon;
using Xunit;

public class ResourceTests
{
	[Fact]
	public void EveryImageLoadsAt240By320()
	{
		ImageCollection images = new ImageCollection();
		for(ImageCollection.Image image = ImageCollection.Image.Background; image < ImageCollection.Image.NumImages; image++)
			Assert.Equal(new System.Drawing.Size(240, 320), images.GetImage(image).Size);
	}

	[Fact]
	public void EverySoundLoadsAsAWave()
	{
		SoundCollection sounds = new SoundCollection();
		for(SoundCollection.Sound sound = SoundCollection.Sound.Blue; sound < SoundCollection.Sound.NumSounds; sound++)
			Assert.Equal("WAVE", System.Text.Encoding.ASCII.GetString(sounds.GetSound(sound), 8, 4));
	}
}
