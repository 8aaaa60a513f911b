// Stand-ins for the ranking service, the two ad plug-ins and the device, not rebuilt: a service
// call prints one line, such as `Ranking.SendScore(1, 25.37)`, and does nothing else.
using System;
using System.Globalization;
using System.Linq;

static class StandIn
{
	public static void Print(string call, params object[] args) => Console.WriteLine("{0}({1})", call, string.Join(", ", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))));
}

public static class Ranking
{
	public static void ShowRanking() => StandIn.Print("Ranking.ShowRanking");
	public static void SendScore(int stage, float time) => StandIn.Print("Ranking.SendScore", stage, time);
}

public static class Binding
{
	public static void showBackKeyAd() => StandIn.Print("Binding.showBackKeyAd");
	public static void showMoreGames() => StandIn.Print("Binding.showMoreGames");
	public static void showRecommend() => StandIn.Print("Binding.showRecommend");
}

public static class EasyWebview
{
	public static void AddIconWebRect(string url, int x, int y, int width, int height, string name) => StandIn.Print("EasyWebview.AddIconWebRect", url, x, y, width, height, name);
	public static void HideIconAd(string name) => StandIn.Print("EasyWebview.HideIconAd", name);
	public static void ShowIconAd(string name) => StandIn.Print("EasyWebview.ShowIconAd", name);
}

/// <summary>The device: a fixed screen density.</summary>
public static class DisplayMetricsAndroid
{
	public static float Density => 1.5f;
}

namespace ShSupportTs
{
	public static class shSupportToolsAsnCS
	{
		public static void DestroyScriptableTimelinePlayer() => StandIn.Print("ShSupportTs.shSupportToolsAsnCS.DestroyScriptableTimelinePlayer");
	}
}
