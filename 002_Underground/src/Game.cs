/*
 * Runs a side-scrolling game in which the player holds the left button to lift a character, who
 * eats falling foods and drinks. Init loads the high score, Load fetches textures, sounds and
 * fonts, and ProcFirst advances a Title, Game and GameOver state machine once per frame. DrawFirst
 * renders whichever mode ProcFirst left, reading the same shared fields (mode, record, high,
 * foods, pos, level, scroll). A run's Record is copied into high and saved only when a game ends
 * with a strictly greater score.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EasyMDX;

namespace Underground
{
	class Game : EasyWindow
	{
		/// <summary>
		/// Score, fat and stamina for one run; the same type also holds the saved high score.
		/// </summary>
		private class Record : EasyReadableWritable
		{
			public int Score;
			public float Fat;
			public int Stamina;

			/// <summary>
			/// One method serves both reading and writing, so the field order here is the file
			/// format: reordering breaks existing record files.
			/// </summary>
			public override long ReadWrite(EasyFileLiterater fl)
			{
				return fl.ReadWrite(ref Score) + fl.ReadWrite(ref Fat) + fl.ReadWrite(ref Stamina);
			}

			public void CopyTo(Record record)
			{
				record.Score = Score;
				record.Fat = Fat;
				record.Stamina = Stamina;
			}
		}
		private class Food
		{
			public EasyVector	pos;
			public EasyVector	speed;
			public short		kind;

			public Food(EasyVector pos, EasyVector speed, short kind)
			{
				this.pos	= pos;
				this.speed	= speed;
				this.kind	= kind;
			}
		}
		private enum Modes
		{
			Title,
			Game,
			GameOver,
		}

		const string RecordFile	= "record.dat";
		const int CharaWidth	= 128;
		const int CharaHeight	= 128;
		const int NumAnimes		= 4;
		const int NumPatterns	= 6;	// based on the fat
		const int MaxStamina	= 1000;
		const int BarStaminaWidth	= 64;
		const int BarStaminaHeight	= 8;
		const float MaxLevel	= 2;
		const int FoodWidth		= 32;
		const int FoodHeight	= 32;
		const short MaxFoodKind	= 6;
		const short DrinkFood	= MaxFoodKind - 1;
		const int MaxFat		= 6;
		const float NextDrinkInterval	= 0.1f;
		const float FatMass			= 0.3f;
		const int WARI				= 6;	// 割
		const float ProbabilityInterval	= 0.002f;

		EasyFont		fontTitle;
		EasyFont		fontDefault;
		EasyTexture		imageTitle;
		EasyTexture		imageChara;
		EasyTexture		imageFood;
		EasyTexture		imageBack;
		EasyCue			cueDecide;
		EasyCue			cueBGM;
		EasyCue			cueFat;

		List<Food>		foods;

		Modes			mode;
		Record			record;
		Record			high;
		int				scroll;
		float			anime;
		float			level;
		float			probability;
		float			nextDrink;
		EasyVector		pos;
		EasyVector		speed;
		bool			newRecord;

		protected override void Init()
		{
			Text	= "Underground";
			Width	= 640;
			Height	= 480;

			mode	= Modes.Title;
			record	= new Record();
			high	= new Record();
			// Without a saved file, high falls back to a built-in default score.
			if (File.Exists(RecordFile)) {
				using (EasyFile file = new EasyFile(EasyFileMode.Read, RecordFile))
					file.Read(high);
			} else
				high.Score = 30 * 204;

			foods	= new List<Food>();
		}

		protected override void Load()
		{
			imageTitle	= LoadTexture("title.png");
			imageChara	= LoadTexture("chara.png");
			imageFood	= LoadTexture("foods.png");
			imageBack	= LoadTexture("back.png");
			cueDecide	= LoadAudio("wave.wav");
			cueFat		= LoadAudio("fat.wav");
			cueBGM		= LoadAudio("music.wav");
			fontTitle	= MakeFont(30, "ＭＳ ゴシック");
			fontDefault	= MakeFont(14, "ＭＳ ゴシック");
		}

		protected override void Unload()
		{
		}

		protected override void ProcFirst()
		{
			EasyInputState leftClick	= Input.MouseButtons[0];
			EasyInputState rightClick	= Input.MouseButtons[1];

			switch (mode) {
			case Modes.Title:
				// Fades the music out on the title screen; starting a game sets the volume back to
				// 0.
				cueBGM.Volume -= 10;
				if (leftClick.Once) {
					cueDecide.Play();
					cueBGM.Loop();
					mode	= Modes.Game;
					pos.X	= CharaWidth;
					pos.Y	= (Height - CharaHeight) / 2;
					speed.X	= speed.Y = 0;
					level	= 0;
					probability	= 0;
					record.Fat	= 2;
					record.Score	= 0;
					record.Stamina	= MaxStamina;

					nextDrink	= NextDrinkInterval;
					foods.Clear();
					cueBGM.Volume	= 0;
				}
				break;
			case Modes.Game:
				// Holding the button lifts the character only while stamina remains; otherwise
				// gravity pulls it down.
				if (leftClick.Always && record.Stamina > 0) {
					// Heavier characters animate faster: at Fat 2 the frame advances about 0.217
					// per tick.
					anime	+= 0.15f + 0.2f * record.Fat / NumPatterns;
					while (anime >= NumAnimes)
						anime	-= NumAnimes;

					speed.Y	-= FatMass;
					// Stamina cost grows with fat: Fat 2 costs (int)2 = 2 per tick, Fat 4 costs 3.
					record.Stamina	-= (int) (record.Fat / 2 + 1);
					record.Fat	-= 0.005f;
				} else {
					// 2.9 truncates to frame 2 while the button is not driving the animation.
					anime	= NumAnimes - 1.1f;
					speed.Y	+= FatMass;
				}
				pos.Y	+= speed.Y;
				pos.X	= Input.CursorX.Value;
				if (pos.Y < 0) {
					pos.Y	= 0;
					speed.Y	*= -1;
				}
				if (record.Stamina < 0)
					record.Stamina	= 0;

				// Score per tick rises with level: level 0.5 gives 6.
				record.Score	+= (int) (level * 10 + 1);

				// Level reaches MaxLevel after 10000 ticks.
				level	+= 0.0002f;
				if (level > MaxLevel)
					level	= MaxLevel;

				// A drink is forced each time level passes another 0.1, about every 500 ticks.
				bool nextdrink	= (level > nextDrink);
				if (Random.NextDouble() <= probability || nextdrink) {
					// Foods enter at the right edge. At level 0, Random.Next(1, 1) gives 1, so X
					// speed is -1 and Y speed is 0.
					foods.Add(new Food(new EasyVector(Width, Random.Next(Height - FoodHeight)), new EasyVector(- Random.Next(1, 1 + (int) (level * 5)), (int) (level * 5)), nextdrink ? DrinkFood : (short) Random.Next(DrinkFood)));
					probability	= 0;
					if (nextdrink)
						nextDrink	+= NextDrinkInterval;
				} else
					probability	+= ProbabilityInterval * level;

				// Iterating backwards keeps indices valid while foods are removed.
				for (int i = foods.Count - 1; i >= 0; i--) {
					Food food	= foods[i];
					food.pos.X	+= food.speed.X;
					food.pos.Y	+= food.speed.Y;
					if (food.pos.Y <= 0 || food.pos.Y > Height)
						food.speed.Y	*= -1;

					// Overlap test with a hitbox smaller than either sprite.
					if (pos.X + CharaWidth / 2 > food.pos.X - FoodWidth / 6 && pos.X < food.pos.X + FoodWidth / 6 && pos.Y > food.pos.Y - FoodHeight / 6 && pos.Y - CharaHeight / 6 < food.pos.Y + FoodHeight / 6) {
						if (food.kind == DrinkFood)
							record.Stamina	+= MaxStamina / 2;
						else
							record.Fat	+= FatMass;
						foods.Remove(food);
						cueFat.Play();
					} else if (food.pos.X + Width < 0)
						foods.Remove(food);
				}

				if (record.Fat < 0)
					record.Fat	= 0;
				if (record.Fat > MaxFat)
					record.Fat	= MaxFat - 1;
				if (record.Stamina > MaxStamina)
					record.Stamina	= MaxStamina;

				// The game ends once the character falls well below the bottom edge.
				if (pos.Y >= Height + BarStaminaWidth) {
					mode	= Modes.GameOver;
					// newRecord is kept for the GameOver text.
					if (newRecord = record.Score > high.Score)
						using (EasyFile file = new EasyFile(EasyFileMode.Write, RecordFile)) {
							record.CopyTo(high);
							file.Write(high);
						}
				}
				break;
			case Modes.GameOver:
				cueBGM.Volume -= 10;
				if (rightClick.Once)
					mode	= Modes.Title;
				break;
			}
			// Background scrolls (int)(level*2)+3 pixels per tick, wrapped to the window width.
			scroll	= (scroll + (int) (level * 2) + 3) % Width;
		}

		protected override void ProcLast()
		{
		}

		protected override void DrawFirst()
		{
			Graphics.Clear();

			switch (mode) {
			case Modes.Title:
				Graphics.Font	= fontTitle;
				Graphics.DrawTexture(imageTitle);
				Graphics.DrawText(EasyDrawTextFormat.Center | EasyDrawTextFormat.TopLeft, 0, Height/2, "Left Click and Start\n\nHigh Score: " + high.Score);
				break;
			case Modes.Game:
				Graphics.Font	= fontDefault;
				// Draws the background at -scroll and again one width later so the screen stays
				// covered.
				for (int i = -scroll; i < Width; i += Width)
					Graphics.DrawTexture(imageBack, i, 0);
				foreach (Food food in foods)
					Graphics.Draw(null, imageFood, food.pos.X, food.pos.Y, FoodWidth, FoodHeight, FoodWidth * food.kind, 0);
				// Sheet column is the animation frame and row is the fat pattern. The Y offset
				// makes the character bob with the frame.
				Graphics.Draw(null, imageChara, pos.X, pos.Y - Math.Abs(NumAnimes / 2 - anime) + 2, CharaWidth, CharaHeight, (int) anime * CharaWidth, (int) record.Fat * CharaHeight, Flip.Horizontal);
				Graphics.DrawText(0, 0, "Score: " + record.Score);
				// Integer division sets the bar width: 500 stamina gives 500*64/1000 = 32 pixels.
				Graphics.FillHorizontalGradatedRectangle(null, pos.X, pos.Y + CharaHeight / 2, (float) (record.Stamina * BarStaminaWidth / MaxStamina), BarStaminaHeight, EasyColor.DarkRed, EasyColor.Green);
				Graphics.DrawRectangle(null, pos.X, pos.Y + CharaHeight / 2, BarStaminaWidth, BarStaminaHeight, EasyColor.Gray);
				break;
			case Modes.GameOver:
				Graphics.Font	= fontTitle;
				for (int i = -scroll; i < Width; i += Width)
					Graphics.DrawTexture(imageBack, i, 0);
				Graphics.DrawText(EasyDrawTextFormat.Center | EasyDrawTextFormat.TopLeft, 0, Height/2, "Score: " + record.Score + (newRecord ? " (new!)" : "") + "\n\nRight Click and Return");
				break;
			}
		}

		protected override void DrawLast()
		{
		}

		static void Main()
		{
			using (Game mw = new Game())
				mw.Run();
		}
	}
}
