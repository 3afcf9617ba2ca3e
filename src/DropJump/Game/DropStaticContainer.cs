/*
 * On sign-in, submits the stored highscore to the "stacks" leaderboard.
 */
using Branovia.PotatoBaron.Library.Common;

namespace Branovia.DropJump.Game
{
	public class DropStaticContainer : StaticContainer
	{
		protected override void OnSignInChanged(bool signed)
		{
			base.OnSignInChanged(signed);

			if(signed)
			{
				ServicesHelper.SendScore("stacks", GameStats.GetHighscore());
			}
		}
	}
}
