/*
 * Keeps the highscore in the shared data helper; a value is stored only when it is strictly above
 * the current one.
 */
using Branovia.PotatoBaron.Library.Common;

namespace Branovia.DropJump.Game
{
	public static class GameStats
	{
		private const string HighscorePref = "highscore";

		public static void SetHighscoreIfNeeded(long value)
		{
			if (GetHighscore() < value)
			{
				StaticContainer.DataHelper.SetLong(HighscorePref, value);
			}
		}

		public static long GetHighscore()
		{
			return StaticContainer.DataHelper.GetLong(HighscorePref);
		}
	}
}
