// Stand-in for MonoGame-Android's static Game.Activity (a C# 14 static extension property): the
// activity the game runs in, set by AndroidGameActivity.OnCreate (or by a host).
using Microsoft.Xna.Framework;

public static class GameAndroidExtensions
{
	static AndroidGameActivity _activity;

	extension(Game)
	{
		public static AndroidGameActivity Activity
		{
			get { return _activity; }
			set { _activity = value; }
		}
	}
}
