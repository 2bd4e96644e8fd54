using System;
using System.IO;
using System.Linq;
using EasyMDX;
using Xunit;
using DirectInput = Microsoft.DirectX.DirectInput;

namespace Tests
{
	public class UndergroundTests
	{
		/// <summary>
		/// Underground as it is, with the stand-in's mouse: a left click on the title starts a round,
		/// the character falls, and a right click on the game-over screen returns to the title.
		/// </summary>
		class Player : Underground.Game
		{
			public int Frame;
			public string TitleText, LastText;

			protected override void ProcLast()
			{
				switch (++Frame)
				{
					case 2: DirectInput.Device.PressMouse(0); break;
					case 3: DirectInput.Device.ReleaseMouse(0); break;
					case 150: DirectInput.Device.PressMouse(1); break;
					case 151: DirectInput.Device.ReleaseMouse(1); break;
					case 160: Form.Close(); break;
				}
			}

			protected override void DrawLast()
			{
				string text = string.Join("|", Graphics.Device.Texts.Select(t => t.Text));
				if (Frame == 1)
					TitleText = text;
				LastText = text;
			}
		}

		[Fact]
		public void ARoundBeatsTheHighScoreAndWritesIt()
		{
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			using (EasyFile file = new EasyFile(EasyFileMode.Write, "record.dat"))
			{
				file.Write(10); // score, fat, stamina
				file.Write(2f);
				file.Write(1000);
			}
			DirectInput.Device.ReleaseAll();
			Player game = new Player();
			try
			{
				using (game)
					game.Run();

				int score;
				using (EasyFile file = new EasyFile(EasyFileMode.Read, "record.dat"))
					file.Read(out score);
				Assert.True(score > 10, "score " + score);
				Assert.Contains("High Score: 10", game.TitleText);
				Assert.Contains("High Score: " + score, game.LastText);
			}
			finally { File.Delete("record.dat"); }
		}
	}
}
